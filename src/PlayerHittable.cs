/*
 * Stuns a player when another player interacts with this player's PlayerInteractionTarget. The hit
 * drops any held tool, plays the shoved animation, sets the state to STUNNED and turns the player
 * to face the hitter. After secondsToBeStunnedFor it calls GetUp, and the state returns to ACTIVE
 * once the getting-up animation ends.
 */
using System.Collections;
using UnityEngine;

/**
 * Something that can be stunned and knocked back
 */
public class PlayerHittable : MonoBehaviour
{
    public float secondsToBeStunnedFor = 2;

    private PlayerHolding playerHolding;
    private PlayerAnimation playerAnimation;
    private PlayerState playerState;
    private PlayerMovement playerMovement;
    
    private PlayerInteractionTarget interactionTarget;
    private Coroutine unstunCoroutine;

    public void Start()
    {
        playerState = GetComponent<PlayerState>();
        playerHolding = GetComponent<PlayerHolding>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        
        interactionTarget = GetComponent<PlayerInteractionTarget>();
        // The subscription is made in Start, so PlayerInteractionTarget must be on the same
        // object.
        interactionTarget.OnInteract += PlayerIsHit;
    }

    public void PlayerIsHit(GameObject player)
    {
        playerHolding.Drop();
        playerAnimation.Shoved();
        playerState.ChangeState(PlrState.STUNNED);
        // The argument is the player who did the interacting, so the stunned player turns toward
        // the attacker.
        playerMovement.FaceTowards(player.transform.position);

        // Being hit again while stunned restarts the timer, so GetUp fires once, after the last hit.
        if (unstunCoroutine != null)
        {
            StopCoroutine(unstunCoroutine);
        }

        unstunCoroutine = StartCoroutine(UnstunAfter(secondsToBeStunnedFor));
    }

    private IEnumerator UnstunAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        
        playerAnimation.GetUp();
    }
}
