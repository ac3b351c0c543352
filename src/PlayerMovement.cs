/*
 * Moves a player with a CharacterController. Every frame it first moves 5 units down to keep the
 * player grounded. Only while ACTIVE does it then apply stick × speed × deltaTime on the XZ plane,
 * record isMoving and currentMovement for the animator, and ease the facing toward the movement.
 * FaceTowards runs a timed turn that sets forceFaceTowards to block the input-driven turning, and
 * OnAnimatorMove applies root motion passed on from PlayerIK.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed;

    [Header("How quickly the player spins to point in the movement direction")]
    public float rotationSnappyness;

    private PlayerInput input;
    public CharacterController characterController;

    private PlayerState state;
    public bool isMoving;
    public Vector2 currentMovement;
    public Vector2 currentDirection;

    private bool forceFaceTowards;
    private Coroutine faceTowardsCoroutine;
    
    void Start()
    {
        input = GetComponent<PlayerInput>();
        characterController = GetComponent<CharacterController>();

        state = GetComponent<PlayerState>();
    }

    void Update()
    {
        // This runs before the state check, so stunned or waiting players are still pushed down.
        // The 5 units are not scaled by deltaTime.
        characterController.Move(new Vector3(0, -5, 0));

        if (state.state != PlrState.ACTIVE)
        {
            return;
        }

        // Example: stick (1, 0), speed 5 and deltaTime 0.02 give (0.1, 0), applied as 0.1 along x.
        currentMovement = input.movement * Time.deltaTime * speed;
        characterController.Move(new Vector3(currentMovement.x, 0, currentMovement.y));

        if (currentMovement.magnitude > 0)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }

        currentDirection = currentMovement.normalized;

        if (!forceFaceTowards)
        {
            // The rotation factor applies once per frame; at 0.2 the player covers 20% of the
            // remaining turn each frame.
            transform.forward = Vector3.Lerp(transform.forward, new Vector3(currentDirection.x, 0, currentDirection.y), rotationSnappyness);
        }
    }
    
    public void OnAnimatorMove(Animator animator)
    {
        characterController.Move(animator.deltaPosition);
    }

    private IEnumerator LerpToFaceTowards(Vector3 targetDirection, float time)
    {
        forceFaceTowards = true;
        float t = 0;
        Vector3 startDirection = transform.forward;
        
        while (t < time)
        {
            // Blends from the facing at the start toward the target facing, reaching it exactly
            // after the loop.
            transform.forward = Vector3.Lerp(startDirection, targetDirection, t / time);
            t += Time.deltaTime;
            yield return null;
        }
        
        transform.forward = targetDirection;
        forceFaceTowards = false;
    }

    public void FaceTowards(Vector3 position)
    {
        // Flattening the height keeps the turn about the vertical axis only.
        position.y = transform.position.y;
        // A new turn replaces a running one, so the old one cannot clear forceFaceTowards early.
        if (faceTowardsCoroutine != null)
        {
            StopCoroutine(faceTowardsCoroutine);
        }

        faceTowardsCoroutine = StartCoroutine(LerpToFaceTowards(position - transform.position, 0.5f));
    }
}
