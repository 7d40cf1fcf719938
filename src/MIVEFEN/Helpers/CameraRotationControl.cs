/*
 * Turns a camera's yaw toward a chosen look target on each physics step. The enemy is watched
 * while it is within maxDistance of the player. Farther off, one of two default targets is picked
 * depending on whether the enemy is ahead on x. LerpLookAtRotation then limits and eases the yaw,
 * and the chosen target and distance are exposed through read-only properties.
 */
using UnityEngine;
namespace MIVEFEN.Helpers
{
    public class CameraRotationControl : MonoBehaviour
    {
        public Transform enemy;
        public Transform player;
        public Transform defaultLookTargetWin;
        public Transform defaultLookTargetLoose;
        public Transform currentLookTarget;


        float enemyDistance;
        [Range(0, 50)]
        public float maxDistance = 10;
        [Range(0.01f, 20)]
        public float smoothTime = 0.3f;
        [Range(0.01f, 200)]
        public float maxSpeed = 3;
        [Range(1, 89)]
        public float maxCameraYAngle = 25;
        [Range(-3, 0)]
        public float camAngle;
        private Vector3 curVelocity = Vector3.zero;

        public float sideToTarget;
        public float angleToGo;

        public Vector3 targetRotation;


        public Transform CurrentLookTarget
        {
            get { return currentLookTarget; }
        }

        public float Enemydistance
        {
            get
            {
                return enemyDistance;
            }
        }

        void FixedUpdate()
        {

            enemyDistance = Vector3.Distance(player.position, enemy.position);

            // Example: with maxDistance 10, a distance of 8 selects the enemy. At 12, with the
            // enemy at x 5 and the player at x 3, defaultLookTargetLoose is chosen. Exactly 10
            // takes the far branch.
            if (enemyDistance < maxDistance)
            {
                // if enemyDistance <maxDistance then we want to look at enemy
                currentLookTarget = enemy;
            }
            else
            {
                // if enemyDistance >=maxDistance then we want to look somewhere far ahead- middle of track
                // if player is losing we want to look a little bit more to the front, if he is winning we want to look ahead at himself
                if (enemy.position.x > player.position.x)
                {
                    currentLookTarget = defaultLookTargetLoose;
                }
                else
                {
                    currentLookTarget = defaultLookTargetWin;
                }
            }

            LerpLookAtRotation();
        }

        void LerpLookAtRotation()
        {
            Vector3 targetPos = currentLookTarget.position;

            // The target's height is overwritten with camAngle as an absolute world y, not an
            // offset.
            targetPos.y = camAngle;

            Vector3 pos = targetPos - transform.position;
            Quaternion targetRot = Quaternion.LookRotation(pos);

            targetRotation = targetRot.eulerAngles;
            Vector3 eulerAngles = transform.rotation.eulerAngles;

            // Side and angle use the target's true position, not the altered height; a negative
            // side means the target lies toward +x.
            sideToTarget = Vector3.Cross((currentLookTarget.position - transform.position).normalized, Vector3.forward).y;

            angleToGo = Vector3.Angle(Vector3.forward, (currentLookTarget.position - transform.position).normalized);

            // Past maxCameraYAngle from forward, yaw is held at the limit: 25 on the +x side or
            // 335 on the other, with the default of 25.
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


            // Only yaw is eased; pitch and roll keep the camera's current values, and
            // curVelocity.y carries the smoothing speed between steps.
            eulerAngles.y = Mathf.SmoothDampAngle(eulerAngles.y, targetRotation.y, ref curVelocity.y, smoothTime, maxSpeed);


            transform.rotation = Quaternion.Euler(eulerAngles);
        }
    }
}
