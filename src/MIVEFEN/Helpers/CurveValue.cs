/*
 * Returns a scaled curve sample driven by global game time, where time sets how many seconds one
 * unit of curve input takes.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    [System.Serializable()]
    public class CurveValue
    {

        [Tooltip("Krzywa jest od 0 do 1. Ta wartość to mnożnik krzywej, dzięki czemu możemy np ruszyć obiekt nie o 1 metr tylko o 100 metrów"), Range(-100, 100)]
        public float scale = 1;

        [Tooltip("W jakim czasie ta animacja się odbędzie. Standardowo w 1 sekundę."), Range(0.1f, 100)]
        public float time = 1;

        [Tooltip("Aktualny czas  animacji.")]
        public float overalprogress;
        public float progress;
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);




        public float UpdateAnimation()
        {


            // Example: time 2 at Time.time 3 gives overalprogress 1.5 and progress 0.5. The curve
            // is sampled at 1.5, where its wrap mode decides the value.
            overalprogress = 1 / time * Time.time;
            progress = overalprogress % 1;

            return curve.Evaluate(overalprogress) * scale;
        }

    }
}
