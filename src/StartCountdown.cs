/*
 * When the animator enters this state, it asks the controller for the transform registered under
 * objID and activates that object if one is found.
 */
using UnityEngine;

public class StartCountdown : AnimatronBehaviour
{
    public GameObject gameplayUI;

    public int objID;
    protected Transform uiTransform;

    protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (controller.GetCamera(objID, out uiTransform))
        {
            uiTransform.gameObject.SetActive(true);
        }
    }
}
