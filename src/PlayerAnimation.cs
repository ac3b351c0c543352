/*
 * Links a player's movement and state to its Animator and to the arm and head IK in PlayerIK.
 * Update feeds walking parameters from PlayerMovement. LookAt, Hold, Jab and Shove set the IK
 * targets, and every weight change goes through one SmoothIK blend, tracked in
 * runningSmoothIKCoroutine so that a new change replaces the running one. GetUp puts the player in
 * GETTING_UP; FinishGettingUp, called when the animator leaves that state, returns it to ACTIVE.
 */
using System.Collections;
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    public Animator animator;
    public float walkingAnimationSpeed = 1;
    public float jabTime = 1;

    private PlayerMovement playerMovement;
    private PlayerState playerState;
    public PlayerIK ik;
    private int walkingAnimID = Animator.StringToHash("Walking");
    private int walkingSpeedAnimID = Animator.StringToHash("WalkingSpeed");
    private int getupID = Animator.StringToHash("GetUp");

    private Coroutine jabCoroutine;
    private Coroutine runningSmoothIKCoroutine;

    public void LookAt(Transform lookAtTarget)
    {
        ik.lookAtTarget = lookAtTarget;
        // A partial weight of 0.3 turns the head and arm only slightly toward the target, while
        // holding uses the full weight of 1.
        SetIKWeight(0.3f);
    }

    public void Jab()
    {
        // A jab asked for while the previous one is still pending is ignored; with jabTime 1, this
        // allows at most one jab per second.
        if (jabCoroutine != null)
        {
            return;
        }

        ik.isJabbing = true;
        jabCoroutine = StartCoroutine(JabBackAfter(jabTime));
    }

    private IEnumerator JabBackAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        ik.isJabbing = false;
        jabCoroutine = null;
    }

    public void Shoved()
    {
        animator.Play("Shoved");
    }

    public void StopLooking()
    {
        // The weight drops to zero only when nothing is held; otherwise the hold keeps the arm
        // raised.
        if (ik.holdTarget == null)
        {
            SetIKWeight(0);
        }

        ik.lookAtTarget = null;
    }

    public void Hold(Transform holdTarget)
    {
        SetIKWeight(1);
        ik.holdTarget = holdTarget;
    }

    public void StopHolding()
    {
        // The weight is kept while a look target remains, so only the hold target is cleared.
        if (ik.lookAtTarget == null)
        {
            SetIKWeight(0);
        }

        ik.holdTarget = null;
    }

    void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerState = GetComponent<PlayerState>();
    }

    void Update()
    {
        animator.SetBool(walkingAnimID, playerMovement.isMoving);
        // currentMovement already includes deltaTime. Example: stick magnitude 1, speed 5 and
        // deltaTime 0.02 give 0.1 × walkingAnimationSpeed.
        animator.SetFloat(walkingSpeedAnimID, playerMovement.currentMovement.magnitude * walkingAnimationSpeed);
    }

    public void GetUp()
    {
        animator.SetTrigger(getupID);
        playerState.ChangeState(PlrState.GETTING_UP);
    }

    public void FinishGettingUp()
    {
        playerState.ChangeState(PlrState.ACTIVE);
    }
    
    public void Shove(Vector3 direction)
    {
        animator.Play("Shove");
        ik.isShoving = true;
        // Set directly rather than smoothed, so the hand lets go at once for the shove animation. A
        // running blend is stopped, or it would overwrite the weight on the next frame.
        if (runningSmoothIKCoroutine != null)
        {
            StopCoroutine(runningSmoothIKCoroutine);
        }

        ik.ikWeight = 0;
        StartCoroutine(Shoving(0.5f, direction));
    }

    public void SetIKWeight(float weight)
    {
        if (runningSmoothIKCoroutine != null)
        {
            StopCoroutine(runningSmoothIKCoroutine);
        }

        // Each blend lasts 1 s from the current weight, so an interrupted blend resumes from the
        // value it had reached.
        runningSmoothIKCoroutine = StartCoroutine(SmoothIK(ik.ikWeight, weight, 1));
    }

    public IEnumerator SmoothIK(float from, float to, float time)
    {
        float t = 0;

        // Example: from 0 to 1 with 0.25 s frames gives 0, 0.25, 0.5 and 0.75, after which the
        // line after the loop sets exactly 1.
        while (t < time)
        {
            ik.ikWeight = Mathf.Lerp(from, to, t / time);
            t += Time.deltaTime;
            yield return null;
        }

        ik.ikWeight = to;
        runningSmoothIKCoroutine = null;
    }

    public IEnumerator Shoving(float time, Vector3 direction)
    {
        yield return new WaitForSeconds(time);
        ik.isShoving = false;
        // After the shove, the arm blends back to full weight over 1 s.
        SetIKWeight(1);
    }
}
