/*
 * Base for animator state scripts that pass Unity's state callbacks to overridable hooks on
 * subclasses, gated by two inspector flags. Entering a state looks up the Animatron component on
 * the animator's object and stores it in controller for subclasses. The enter hook runs only when
 * that component exists and doAtStart is set, and the exit hook only when doAtEnd is set.
 */
using UnityEngine;

public class AnimatronBehaviour : StateMachineBehaviour {

  [Header("When to do:")] public bool doAtStart;
  public bool doAtEnd;

  public enum ECameraState {
    off, on
  }

  public enum EJobTime {
    atStart, atEnd
  }

  protected MIVEFEN.Helpers.Animatron controller;

  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    controller = animator.transform.GetComponent<MIVEFEN.Helpers.Animatron>();
    if (controller == null) {
      return;
    }
    if (doAtStart == false) {
      return;
    }
    AnimOnStateEnter(animator, stateInfo, layerIndex);
  }

  public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    // Forwarded on every update, with no flag or controller check.
    AnimOnStateUpdate(animator, stateInfo, layerIndex);
  }

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (doAtEnd == false) {
      return;
    }
    AnimOnStateExit(animator, stateInfo, layerIndex);
  }

  protected virtual void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
  }

  protected virtual void AnimOnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
  }

  protected virtual void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
  }

  public virtual void Job() {
  }
}
