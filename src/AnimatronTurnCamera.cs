/*
 * Shows or hides one of the controller's cameras, chosen by objID, setting its active flag from
 * state on entry and on exit. Each step applies only when its doAtStart or doAtEnd flag is set and
 * the camera lookup succeeds.
 */
using UnityEngine;

public class AnimatronTurnCamera : AnimatronBehaviour {
  public int objID;
  public ECameraState state;
  protected Transform cameraTransform;

  protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (controller.GetCamera(objID, out cameraTransform)) {
      cameraTransform.gameObject.SetActive(ChooseState());
    }
  }
  protected override void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (controller.GetCamera(objID, out cameraTransform)) {
      cameraTransform.gameObject.SetActive(ChooseState());
    }
  }

  private bool ChooseState() {
    switch (state) {
      case ECameraState.on:
        return true;
      case ECameraState.off:
        return false;
      default:
        return true;
    }
  }
}
