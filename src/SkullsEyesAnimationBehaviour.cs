/*
 * Destroys the animator's GameObject when the state this behaviour is attached to exits, so a
 * spawned one-shot animation removes itself.
 */
using UnityEngine;

public class SkullsEyesAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
