/*
 * Each frame, maps a sampled float acceleration through the curve and writes the result, scaled
 * per axis, as the ShakeCam position range and optionally the rotation range. A failed sample
 * leaves both ranges unchanged.
 */
using UnityEngine;
namespace MIVEFEN.Helpers
{
    [RequireComponent(typeof(ShakeCam))]
    public class ShakeAcceleration : Shake
    {
        public float maxAcceleration;
        public float acceleration;
        private float normalized;
        public float shakeValue;
        public bool doRotation;

        private void Update()
        {
            acceleration = 0f;
            
            if (GetValueFromScript(out acceleration))
            {
                 // Example: acceleration 5 with maxAcceleration 10 gives 0.5; with the default
                 // curve and multiplier (1,2,0), the range becomes (0.5,1,0).
                 normalized = acceleration / maxAcceleration;
            
                 shakeValue = curve.Evaluate(normalized);

                 shakeCamScript.positionShakeRange = new Vector3(shakeValue * shakeMultiplier.x, shakeValue * shakeMultiplier.y, shakeValue * shakeMultiplier.z);
            
                if(doRotation)
                    shakeCamScript.rotationShakeRange = new Vector3(shakeValue * shakeMultiplier.x,shakeValue * shakeMultiplier.y,shakeValue * shakeMultiplier.z);
            }
        }
    }
}
