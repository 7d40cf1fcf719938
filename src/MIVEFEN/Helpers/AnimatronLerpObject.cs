/*
 * An animator state script that moves and rotates one of the controller's transforms toward
 * another while its state plays. On enter it looks up both transforms by index through GetCamera
 * and records the start pose of the one that moves. On each update it maps the state's normalized
 * time through lerpSpeed. It then blends position linearly and rotation spherically from that
 * start pose toward the target's current pose.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class AnimatronLerpObject : AnimatronBehaviour
    {
        [Header("This object will move:")]
        public int objID;
        [Header("to this object:")]
        public int targetID;
        public AnimationCurve lerpSpeed;

        private Transform target;
        private Transform myObject;
        protected Vector3 startPosition;
        protected Quaternion startRotation;
        

        protected override void AnimOnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!this.controller.GetCamera(targetID, out target))
            { }
            if (!this.controller.GetCamera(objID, out myObject))
            { }

            // The start pose is recorded once per entry, so each entry of the state blends again
            // from wherever the object is then.
            startPosition = myObject.position;
            startRotation = myObject.rotation;
        }


        protected override void AnimOnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            float totalTime = stateInfo.length;
            // normalizedTime runs from 0 to 1 over one pass of the state. With a straight curve
            // from (0,0) to (1,1), mid-state gives 0.5.
            float currentTime = lerpSpeed.Evaluate(stateInfo.normalizedTime);
            Lerp(totalTime, currentTime);
        }


        protected override void AnimOnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        private void Lerp(float totalTime, float currentTime)
        {
            // The target's pose is read every frame, so the object follows a target that is itself
            // moving. A value of 0.5 puts the object halfway along the line and halfway through
            // the rotation.
            Vector3 vectorLerp = Vector3.Lerp(startPosition, target.position, currentTime);
            myObject.position = vectorLerp;

            myObject.rotation = Quaternion.Slerp(startRotation, target.rotation, currentTime);
        }
    }
}
