/*
 * Overrides the enter, update and exit hooks of an animator state with empty bodies, so this state
 * script does nothing.
 */
using UnityEngine;

public class AnimatronSnapToCamera : AnimatronBehaviour
{
    protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo,
        int layerIndex) { }

    protected override void AnimOnStateUpdate(Animator animator, AnimatorStateInfo stateInfo,
        int layerIndex)
    {
    }


    protected override void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        
    }
}
