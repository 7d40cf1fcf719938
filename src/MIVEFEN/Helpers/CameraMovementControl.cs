/*
 * Moves this object after a target with SmoothDamp on each physics step, shifting its goal along x
 * against the target's x acceleration. Velocity and acceleration are estimated by differencing the
 * target's x between fixed steps. A speeding-up target puts the goal at lower x, and a slowing one
 * puts it at higher x.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class CameraMovementControl : MonoBehaviour
    {
        public Transform target;

        [Range(0.01f, 10)]
        public float maxDistance = 10f;

        [Range(1, 10)]
        public float multiplier = 1;

        [Range(0.01f, 20)]
        public float smoothTime = 1f;

        [Range(0.01f, 20)]
        public float maxSpeed = 3f;

        private float lastPosX;
        private float lastVelocity;
        private int samples;
        private Vector3 currentVelocity;


        private float deltaPos;

        private float velocity;

        private float acceleration;

        void FixedUpdate()
        {
            if (target)
            {
                Vector3 wantedPos = target.position;
                // On the first step lastPosX is seeded from the target, so deltaPos is 0.
                if (samples == 0)
                {
                    lastPosX = target.position.x;
                }
                deltaPos = target.position.x - lastPosX;
                velocity = deltaPos / Time.fixedDeltaTime;
                // For the first two steps lastVelocity equals velocity, so acceleration starts at
                // 0.
                if (samples < 2)
                {
                    lastVelocity = velocity;
                    samples++;
                }
                acceleration = (velocity - lastVelocity) / Time.fixedDeltaTime;

                // Example: fixedDeltaTime 0.02 and velocity rising from 5 to 6 give acceleration
                // 50; with multiplier 2 the goal sits 25 units below the target's x.
                if (acceleration > 0)
                {
                    wantedPos.x = wantedPos.x - acceleration / multiplier;
                }
                else if (acceleration < 0)
                {
                    wantedPos.x = wantedPos.x - acceleration / multiplier;
                }
                else
                {
                    wantedPos.x = target.position.x;
                }


                // maxSpeed caps the follow speed, and passing the fixed delta keeps the damping in
                // physics time.
                transform.position = Vector3.SmoothDamp(transform.position, wantedPos, ref currentVelocity, smoothTime, maxSpeed, Time.fixedDeltaTime);
                // Stored after use so the next step differences against this one; the first two steps
                // seed them from the target, so no startup movement is assumed.
                lastPosX = target.position.x;
                lastVelocity = velocity;
            }
        }
    }
}
