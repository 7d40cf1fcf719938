/*
 * Starts a timed shake burst when the sampled bool reads true. It evaluates the curve over
 * shakeTime seconds, then sets the ShakeCam position range to zero. Triggers during a running
 * burst are ignored.
 */
using UnityEngine;
namespace MIVEFEN.Helpers
{
    [RequireComponent(typeof(ShakeCam))]
    public class ShakeNitro : Shake
    {
        public bool nitro;
        public float shakeValue;
        public float shakeTime = 1f;

        private float time;

        private bool inProgress;

        private void Update()
        {
            nitro = false;

            if (GetValueFromScript(out nitro))
            {
               if (!inProgress)
               {
                   inProgress = true;
                   
                   time = 0;
               }
            }

            if (inProgress)
            {
                // The curve is read before time advances: with shakeTime 1 and 0.25 s frames it
                // sees 0, 0.25, 0.5 and 0.75, and then the range resets.
                shakeValue = curve.Evaluate(time/(shakeTime));
                
                time+= Time.deltaTime;
                
                shakeCamScript.positionShakeRange = new Vector3(shakeValue * shakeMultiplier.x,shakeValue * shakeMultiplier.y, shakeValue * shakeMultiplier.z);
                
                if (time >= shakeTime)
                {
                    time = shakeTime;
                    shakeCamScript.positionShakeRange = new Vector3(0f,0f,0f);
                    inProgress = false;
                }
            }
        }
    }
}
