using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInteraction : MonoBehaviour
{
    public bool shouldLookAtTarget = true;
    private PlayerInput input;
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private PlayerHolding playerHolding;
    public List<PlayerInteractionTarget> interactionTargetsInRange = new List<PlayerInteractionTarget>();

    private PlayerState playerState;

    private GameManager gm;

    public GameObject xButtonPrompt;

    private PlayerInteractionTarget lastMostImportantTarget;

    void Start()
    {
        gm = GameManager.Instance;
        input = GetComponent<PlayerInput>();
        input.OnInteractionPressed += OnInteractionPressed;

        playerAnimation = GetComponent<PlayerAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        playerHolding = GetComponent<PlayerHolding>();
        playerState = GetComponent<PlayerState>();
    }

    private void OnInteractionPressed()
    {
        // Presses are ignored while stunned, getting up or waiting for a controller.
        if (playerState.state != PlrState.ACTIVE)
        {
            return;
        }

        PlayerInteractionTarget target = GetMostImportantTarget();

        if (target != null)
        {
            if (target.CompareTag("Player"))
            {
                // Shoving only happens with empty hands. When holding a tool, pressing at a player
                // does nothing.
                if (!playerHolding.isHoldingTool)
                {
                    ShovePlayer(target.gameObject);
                    // Fires the other player's OnInteract, which PlayerHittable turns into drop
                    // and stun.
                    target.OnPlayerInteract(gameObject, true);
                }

                return;
            }

            target.OnPlayerInteract(gameObject, true);

            // The jab is only played on robots while holding a tool. Tools are still picked up
            // through OnInteract above.
            if (target.CompareTag("Robot") && playerHolding.isHoldingTool)
            {
                playerAnimation.Jab();
                playerMovement.FaceTowards(target.transform.position);
            }
        }
    }

    public void ShovePlayer(GameObject player)
    {
        gm.sounds.PlayOneShot(gm.sounds.punch);
        playerAnimation.Shove(player.transform.position - transform.position);
        playerMovement.FaceTowards(player.transform.position);
    }

    /**
     * The player is not always in range of the most important target. This is fine, because the most important target can still
     * receive the attention of multiple players when the player they are looking at is not in range. When a player is in range of
     * multiple targets, only one is "chosen", and reacts to the interaction. For example, if we press X next to 5 robots, only one of them
     * will get "worked on", even though all 5 are "important" and want the player's attention
     */
    public PlayerInteractionTarget GetMostImportantTarget()
    {
        PlayerInteractionTarget target = null;

        if (interactionTargetsInRange.Count == 0)
        {
            return null;
        }
        
        // Sort by priority 
        interactionTargetsInRange = interactionTargetsInRange
            .OrderByDescending(rangeTarget => rangeTarget.priority)
            .ToList();

        // Go through all targets in range in order of priority, 
        // Find the first target that is valid for the action we are doing
        foreach (PlayerInteractionTarget candidateTarget in interactionTargetsInRange)
        {
            // Robots need a tool and tools need empty hands, so invalid targets fall through to
            // the next priority.
            if (candidateTarget.CompareTag("Robot") && !playerHolding.isHoldingTool)
            {
                continue;
            }
            
            if (candidateTarget.CompareTag("Tool") && playerHolding.isHoldingTool)
            {
                continue;
            }
            
            target = candidateTarget;
            break;
        }

        if (target != null)
        {
            // Moves this player's "important" mark to the new target. When no valid target is
            // found, the old mark stays.
            if (lastMostImportantTarget != null)
            {
                lastMostImportantTarget.RemoveImportantPlayer(this);
            }
            
            lastMostImportantTarget = target;

            // Inactive players are not registered as paying attention to the target.
            if (playerState.state == PlrState.ACTIVE)
            {
                target.AddImportantPlayer(this);
            }

            return target;
        }

        return null;
    }

    public void PlayerInteractionTargetInRange(PlayerInteractionTarget target)
    {
        interactionTargetsInRange.Add(target);

        // The prompt only appears when entering range empty-handed.
        if (!playerHolding.isHoldingTool)
        {
            xButtonPrompt.SetActive(true);
        }

        if (shouldLookAtTarget)
        {
            PlayerInteractionTarget mostImportantTarget = GetMostImportantTarget();

            if (mostImportantTarget != null)
            {
                playerAnimation.LookAt(mostImportantTarget.transform);
            }
        }
    }

    public void PlayerInteractionTargetLeftRange(PlayerInteractionTarget target)
    {
        interactionTargetsInRange.Remove(target);
        // Hidden on any leave, even if other targets remain in range.
        xButtonPrompt.SetActive(false);

        if (shouldLookAtTarget)
        {
            PlayerInteractionTarget mostImportantTarget = GetMostImportantTarget();

            if (mostImportantTarget != null)
            {
                playerAnimation.LookAt(mostImportantTarget.transform);
            }
            else
            {
                playerAnimation.StopLooking();
            }
        }
    }
}
