/*
 * Eases this object's rotation on each physics step toward entry 1 while it is within maxDistance,
 * otherwise toward entry 0. The aim direction points at the chosen entry, but is resized to entry
 * 0's distance and takes entry 0's height. Yaw is then limited around world forward and all three
 * angles are smoothed.
 */
using UnityEngine;
namespace MIVEFEN.Helpers
{
    public class LerpedLookAt : MonoBehaviour
    {

        public Transform[] objectsToLookAt;
        private int startObjIndex;
        private int defaultObjIndex;
        public int currentObjectIndex;



        [Header("Color marker to jest tu."), Tooltip("To jest od koloru ")]
        public Transform marker;

        float distanceToTarget;

        int opponentIndex = 1;
        [Range(0, 50)]
        public float maxDistance = 10;
        Color inRangeColor = Color.green;
        [Range(0.01f, 20)]
        public float smoothTime = 0.3f;
        [Range(0.01f, 40)]
        public float maxSpeed = 30;
        [Range(1, 89)]
        public float maxCameraYAngle = 25;


        Vector3 curVelocity = Vector3.zero;

        public float sideToTarget;
        public float angleToGo;

        /// <summary>
        /// Returns the entry chosen on the latest physics step.
        /// </summary>
        public Transform GetCurrentObject
        {
            get { return objectsToLookAt[currentObjectIndex]; }
        }

        public float DistanceToTarget
        {
            get { return distanceToTarget; }
        }

        void FixedUpdate()
        {
            // objectsToLookAt needs at least two entries: index 0 is the far default and index 1
            // the near target. At exactly maxDistance, entry 1 is still chosen.
            distanceToTarget = Vector3.Distance(transform.position, objectsToLookAt[1].transform.position);

            if (distanceToTarget > maxDistance)
            {
                currentObjectIndex = 0;
            }
            else
            {
                currentObjectIndex = 1;
            }

            float distanceDefault = Vector3.Distance(objectsToLookAt[0].transform.position, transform.position);
            Vector3 pos = objectsToLookAt[currentObjectIndex].position - transform.position;

            // Example: entry 0 is 20 units away and the chosen target lies along (3,0,4), so the
            // aim becomes (12,0,16). Its y is then replaced by entry 0's height above this object,
            // so pitch always follows entry 0.
            Vector3 resultPos = pos.normalized * distanceDefault;
            resultPos.y = objectsToLookAt[0].position.y - transform.position.y;
            pos = resultPos;

            Quaternion targetRot = Quaternion.LookRotation(pos);

            Vector3 targetRotation = targetRot.eulerAngles;
            Vector3 eulerAngles = transform.rotation.eulerAngles;

            sideToTarget = Vector3.Cross(pos.normalized, Vector3.forward).y;

            angleToGo = Vector3.Angle(Vector3.forward, (pos.normalized));

            // When the aim is at least maxCameraYAngle from forward, yaw is held at that angle on
            // the +x side (negative side) or at 360 minus it on the other side.
            if (angleToGo >= maxCameraYAngle)
            {
                if (sideToTarget < 0)
                {
                    targetRotation.y = maxCameraYAngle;
                }
                else if (sideToTarget > 0)
                {
                    targetRotation.y = 360 - maxCameraYAngle;
                }
            }

            eulerAngles.x = Mathf.SmoothDampAngle(eulerAngles.x, targetRotation.x, ref curVelocity.x, smoothTime, maxSpeed);
            eulerAngles.y = Mathf.SmoothDampAngle(eulerAngles.y, targetRotation.y, ref curVelocity.y, smoothTime, maxSpeed);
            eulerAngles.z = Mathf.SmoothDampAngle(eulerAngles.z, targetRotation.z, ref curVelocity.z, smoothTime, maxSpeed);

            transform.rotation = Quaternion.Euler(eulerAngles);
        }
    }
}
