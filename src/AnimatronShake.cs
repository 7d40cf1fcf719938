/*
 * Drives a ShakeCam on one of the controller's cameras from two animation curves over the state's
 * progress. On entry it finds the camera by objID and reuses its ShakeCam, or adds one if it has
 * none. Each update reads each curve at the normalized time and scales that value per axis into
 * the shake ranges.
 */
using UnityEngine;

public class AnimatronShake : AnimatronBehaviour {
  [Header("Object index to shake")] public int objID;
  public AnimationCurve shakePositionPower;
  public AnimationCurve shakeRotationPower;
  public Vector3 positionMultiplier = new Vector3(1, 1, 1);
  public Vector3 rotationMultiplier = new Vector3(1, 1, 1);
  protected ShakeCam shakeCam;
  protected Transform ShakeTransform;

  protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (controller.GetCamera(objID, out ShakeTransform)) {
      shakeCam = ShakeTransform.GetComponent<ShakeCam>();
    }
    if (shakeCam == null) {
      shakeCam = ShakeTransform.gameObject.AddComponent<ShakeCam>();
    }
  }

  protected override void AnimOnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    float normalizedTime = stateInfo.normalizedTime;
    // Normalized time is not wrapped here, so on a looping state it passes 1. For example, a curve
    // value of 0.5 with multiplier (1, 2, 0) gives the range (0.5, 1, 0).
    shakeCam.positionShakeRange = new Vector3(shakePositionPower.Evaluate(normalizedTime) * positionMultiplier.x, shakePositionPower.Evaluate(normalizedTime) * positionMultiplier.y, shakePositionPower.Evaluate(normalizedTime) * positionMultiplier.z);
    shakeCam.rotationShakeRange = new Vector3(shakeRotationPower.Evaluate(normalizedTime) * rotationMultiplier.x, shakeRotationPower.Evaluate(normalizedTime) * rotationMultiplier.y, shakeRotationPower.Evaluate(normalizedTime) * rotationMultiplier.z);
  }

  protected override void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
  }
}
