/*
 * Turns this object toward a target each frame, but limits how far its yaw may swing from world
 * forward. The desired rotation is a look rotation at the target. When the target lies at least
 * maxAngle from Vector3.forward, the yaw is replaced by the limit on the target's side. All three
 * Euler angles then ease toward the result.
 */
using UnityEngine;
namespace MIVEFEN.Helpers
{
    public class AngleCheck : MonoBehaviour
    {
        public float maxAngle;
        public Transform target;
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
        [Header("Infos")]
        public float angle;
        public float normalizedAngle;
        public float angleRatio;
        public float eveluatedCurveValue;
        public float smoothTime = 0.3f;
        public float maxSpeed = 3;
        private Vector3 curVelocity = Vector3.zero;

        public Vector3 eulerAngles;
        public Vector3 targetRotation;

        public float multip;
        public float sideToTarget;
        public Vector3 cross;
        public float angleToGo;

        // Update is called once per frame
        void Update()
        {
            Rotate();
        }

        void Rotate()
        {
            Vector3 targetPos = new Vector3(target.position.x, target.position.y, target.position.z);
            Vector3 pos = targetPos - transform.position;
            Quaternion targetRot = Quaternion.LookRotation(pos);

            targetRotation = targetRot.eulerAngles;
            eulerAngles = transform.rotation.eulerAngles;

            // Crossing with forward gives a y equal to minus the direction's x, so a negative
            // value means the target is on the +x side.
            sideToTarget = Vector3.Cross((target.position - transform.position).normalized, Vector3.forward).y;

            angleToGo = Vector3.Angle(Vector3.forward, (target.position - transform.position).normalized);

            // Example: with maxAngle 30 and direction (1,0,1) the angle is 45 and the side is
            // negative, so yaw aims at 30; on the -x side it would aim at 330. A target straight
            // behind has side 0 and keeps its look-rotation yaw.
            if (angleToGo >= maxAngle)
            {
                if (sideToTarget < 0)
                {
                    targetRotation.y = maxAngle;
                }
                else if (sideToTarget > 0)
                {
                    targetRotation.y = 360 - maxAngle;
                }
            }

            // curVelocity keeps each axis's smoothing speed between frames, and SmoothDampAngle
            // takes the short way around 360.
            eulerAngles.x = Mathf.SmoothDampAngle(eulerAngles.x, targetRotation.x, ref curVelocity.x, smoothTime, maxSpeed);
            eulerAngles.y = Mathf.SmoothDampAngle(eulerAngles.y, targetRotation.y, ref curVelocity.y, smoothTime, maxSpeed);
            eulerAngles.z = Mathf.SmoothDampAngle(eulerAngles.z, targetRotation.z, ref curVelocity.z, smoothTime, maxSpeed);


            transform.rotation = Quaternion.Euler(eulerAngles);
        }




        float GetAngleToTarget(Vector3 positionOfTarget, Vector3 positionOfMe)
        {
            return Vector3.Dot(positionOfMe, positionOfTarget);
        }
    }
}
