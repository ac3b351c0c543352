/*
 * Moves reachTowards toward one target per frame, chosen in order: jab target, then hold target,
 * then look target, then the hold rotation point. OnAnimatorIK then aims the head and right hand
 * at reachTowards with weight ikWeight, whose value PlayerAnimation blends. It skips this while
 * shoving or when the player is not ACTIVE. Root motion is passed on to PlayerMovement.
 */
using UnityEngine;

/**
 * Controls the player's reach and look at position
 */
public class PlayerIK : MonoBehaviour
{
    public bool isJabbing;
    public bool isShoving;
    public float ikWeight;

    public Transform reachTowards, lookAtTarget;
    public PlayerState playerState;
    public PlayerMovement playerMovement;
    public Transform holdTarget;
    public Transform jabTarget;

    public Transform holdRotationTarget;
    private Animator animator;
    
    public float reachLerp;

    void Start()
    {
        animator = GetComponent<Animator>();
    }
    
    public void OnAnimatorMove()
    {
        // Once a script defines OnAnimatorMove, the Animator stops applying root motion itself, so
        // the delta is moved through the CharacterController here.
        playerMovement.OnAnimatorMove(animator);
    }

    public void Update()
    {
        if (isJabbing)
        {
            // reachLerp is the fraction of the remaining distance covered each frame, so the hand
            // eases toward the target instead of jumping.
            reachTowards.transform.position = Vector3.Lerp(reachTowards.transform.position, jabTarget.transform.position,
                reachLerp);
            return;
        }
        
        if (holdTarget != null)
        {
            reachTowards.transform.position = Vector3.Lerp(reachTowards.transform.position, holdTarget.transform.position,
                reachLerp);
            return;
        }
        
        if (lookAtTarget != null)
        {
            reachTowards.transform.position = Vector3.Lerp(reachTowards.transform.position, lookAtTarget.transform.position,
                reachLerp);
            return;
        }
        
        reachTowards.transform.position = Vector3.Lerp(reachTowards.transform.position, holdRotationTarget.transform.position,
            reachLerp);
    }

    void OnAnimatorIK()
    {
        if (isShoving || playerState.state != PlrState.ACTIVE)
        {
            return;
        }
        
        animator.SetLookAtWeight(ikWeight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, ikWeight);
        animator.SetIKRotationWeight(AvatarIKGoal.RightHand, ikWeight);

        animator.SetLookAtPosition(reachTowards.position);
        animator.SetIKPosition(AvatarIKGoal.RightHand, reachTowards.position);
        // The hand's rotation follows the jab target while jabbing and the hold point otherwise,
        // whatever position it is reaching for.
        animator.SetIKRotation(AvatarIKGoal.RightHand, isJabbing ? jabTarget.rotation : holdRotationTarget.rotation);
    }
}
