/*
 * Lets a player hold one tool at a time. Pickup stores the tool, tells it who holds it, points the
 * arm IK at it and makes this player a valid interaction target. Drop undoes each of these steps
 * and is called both on the discard input and by PlayerHittable. While a tool is held, Update
 * pulls it toward the hold point, or toward the jab target while jabbing, and matches its rotation
 * to the player.
 */
using UnityEngine;

public class PlayerHolding : MonoBehaviour
{
    public bool isHoldingTool;

    [Header("How quickly the tool moves to the held tool position")]
    public float toolMovementSnappiness = 0.1f;

    private PlayerInput playerInput;
    private PlayerAnimation playerAnimation;

    public PlayerIK playerIK;
    private PlayerInteractionTarget thisTarget;
    
    public ToolScript heldTool;

    [Header("Where the player should hold tools")]
    public Transform holdToolPosition;

    public void Start()
    {
        playerAnimation = GetComponent<PlayerAnimation>();
        // The hold point also serves as the hand's resting rotation and reach target in PlayerIK.
        playerAnimation.ik.holdRotationTarget = holdToolPosition;
        
        playerInput = GetComponent<PlayerInput>();
        playerInput.OnDiscardPressed += Drop;
        thisTarget = GetComponent<PlayerInteractionTarget>();
    }

    public void Pickup(ToolScript tool)
    {
        if (isHoldingTool)
        {
            return;
        }
        
        heldTool = tool;
        isHoldingTool = true;
        tool.StartHolding(this);
        playerAnimation.Hold(tool.gameObject.transform);
        // The player can be targeted by others only while holding; Drop calls CancelInteractable,
        // which removes this player from every nearby player's list.
        thisTarget.isInteractable = true;
    }

    public void Drop()
    {
        if (!isHoldingTool)
        {
            return;
        }
        
        heldTool.StopHolding();
        isHoldingTool = false;
        playerAnimation.StopHolding();
        heldTool = null;
        thisTarget.CancelInteractable();
    }

    public void Update()
    {
        if (heldTool != null)
        {
            Vector3 pos = holdToolPosition.transform.position;
            
            if (playerIK.isJabbing)
            {
                pos = playerIK.jabTarget.position;
            }
            
            Vector3 positionWithOffset = pos + heldTool.grabOffset;

            heldTool.transform.rotation = transform.rotation * Quaternion.Euler(heldTool.grabRotation);
            // The lerp factor applies once per frame: at 0.1 the tool covers 10% of the remaining
            // gap each frame, about 65% after 10 frames.
            heldTool.transform.position = Vector3.Lerp(heldTool.transform.position, positionWithOffset, toolMovementSnappiness);
        }
    }
}
