/*
 * Fades the screen through the Animatron controller from an animator state. On entry it fades in
 * if fadeIn is set, otherwise out. During the state, with doAtEnd set, it starts the fade early
 * enough to finish at the end of the state's loop. fadeInProgress blocks repeat starts until the
 * controller's completion callback clears it.
 */
using UnityEngine;

public class AnimatronFade : AnimatronBehaviour {
  [Header("To black")] public bool fadeOut;
  public float fadeOutTime = 1f;

  [Header("From black")] public bool fadeIn;
  public float fadeInTime = 1f;

  private float length;
  private float desieredTimePoint;
  private float normalizedTime;
  private bool fadeInProgress;

  protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (fadeIn) {
      controller.FadeIn(OnFadeInEnd, fadeInTime);
    } else {
      controller.FadeOut(OnFadeOutEnd, fadeOutTime);
    }
  }

  protected override void AnimOnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (doAtEnd && !fadeInProgress) {
      if (stateInfo.length - fadeOutTime <= 0) {
        return;
      }
      length = stateInfo.length;

      if (fadeOut) {
        // Fraction of the loop at which the fade must begin; a 4 s state with a 1 s fade gives (4
        // - 1) / 4 = 0.75.
        desieredTimePoint = (length - fadeOutTime) / stateInfo.length;
      } else if (fadeIn) {
        desieredTimePoint = (length - fadeInTime) / stateInfo.length;
      }

      // Keeps only the position within the current loop, so a looping state reaches the trigger
      // point once per cycle.
      normalizedTime = stateInfo.normalizedTime % 1;

      if (normalizedTime >= desieredTimePoint) {
        fadeInProgress = true;
        if (fadeOut) {
          controller.FadeOut(OnFadeOutEnd, fadeOutTime);
        } else if (fadeIn) {
          controller.FadeIn(OnFadeInEnd, fadeInTime);
        }
      }
    }
  }

  protected override void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
  }

  private void OnFadeInEnd() {
    fadeInProgress = false;
  }

  private void OnFadeOutEnd() {
    fadeInProgress = false;
  }
}
