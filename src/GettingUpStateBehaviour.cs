/*
 * When the animator leaves the state this behaviour is attached to, it tells the PlayerAnimation
 * on the animator's parent object to finish getting up.
 */
using UnityEngine;

public class GettingUpStateBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.parent.gameObject.GetComponent<PlayerAnimation>()
            .FinishGettingUp();
    }
}
