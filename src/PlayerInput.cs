/*
 * Reads one InControl device per player. Before a device is assigned it does nothing; after that,
 * it copies the left stick into movement each frame and raises OnInteractionPressed on Action1 and
 * OnDiscardPressed on Action2.
 */
using UnityEngine;
using InControl;

public class PlayerInput : MonoBehaviour
{
    public InputDevice controller;
    public Vector2 movement;
    private PlayerAnimation playerAnimation;

    private PlayerState state;
    
    public delegate void InputEvent();

    public event InputEvent OnInteractionPressed;
    public event InputEvent OnDiscardPressed;

    private void Start()
    {
        state = GetComponent<PlayerState>();
        playerAnimation = GetComponent<PlayerAnimation>();
    }

    public void AssignController(InputDevice controller)
    {
        // A device is taken only while the player waits for a controller. Accepting it plays the
        // get-up, which leads to ACTIVE.
        if (state.state != PlrState.WAITING_FOR_CONTROLLER)
        {
            return;
        }   
        
        this.controller = controller;
        playerAnimation.GetUp();
    }

    void Update()
    {
        if (controller == null)
        {
            return;
        }

        movement = controller.LeftStick.Value;

        if (controller.Action1.WasPressed)
        {
            OnInteractionPressed?.Invoke();
        }

        if (controller.Action2.WasPressed)
        {
            OnDiscardPressed?.Invoke();
        }
    }
}
