/*
 * Drives a bar's fill by scaling its x axis to a fraction of its starting width. Values are
 * wrapped into [0, 1), so an animation past 1 runs to full and continues from empty. Init captures
 * the unscaled size once, either from Awake or from the first SetImmediate. Update interpolates
 * while the component is enabled, and StopAnimation snaps to the wrapped target and disables it.
 */
using UnityEngine;

namespace Menu.PlayerInfo
{
    public class AnimatedProgressBar : NamespacedMonoBehaviour
    {
        float val, prevVal, nextVal, targetVal;
        bool isWrappingAround;
        float animProgress;

        bool isBeingAnimated;

        public Transform bar;
        Vector3 barInitialScale;
        bool initialized;

        float speed = 1f;

        void Awake()
        {
            Init();
        }

        void Init()
        {
            if (!initialized)
            {
                // The initialized guard keeps barInitialScale from the bar's original size.
                // Capturing it after a Refresh would compound the scaling on later calls.
                enabled = isBeingAnimated;
                barInitialScale = bar.localScale;
                initialized = true;
            }
        }

        public void SetImmediate(float newVal)
        {
            Init();
            enabled = false;
            // This value is not wrapped, so SetImmediate(1.3f) draws the bar at 1.3 times its
            // width.
            this.val = newVal;
            Refresh();
        }

        public void SetAnimated(float newVal)
        {
            animProgress = 0f;
            nextVal = newVal;
            // No equality check here, and prevVal is the already wrapped current value. For
            // example, 0.8 to 1.3 animates across the wrap point.
            prevVal = val;
            enabled = true;
        }

        void Update()
        {
            if (animProgress < 1f)
            {
                animProgress += Time.deltaTime*speed;

                // Example: prevVal 0.8, nextVal 1.3, progress 0.5 gives a lerp of 1.05, which
                // wraps to 0.05, so the bar has just restarted from empty.
                val = Mathf.Repeat(Mathf.Lerp(prevVal, nextVal, animProgress), 1f);
            
                Refresh();
            }
            else
            {
                StopAnimation(false);
            }
        }

        public void StopAnimation(bool forced = false)
        {
            // forced applies the final value even when no animation is running. Note that
            // Repeat(1, 1) is 0, so a target of exactly 1 ends empty.
            if (enabled || forced)
            {
                val = Mathf.Repeat(nextVal, 1f);
                enabled = false;
                Refresh();
            }
        }

        void Refresh()
        {
            bar.localScale = new Vector3(barInitialScale.x*val, barInitialScale.y, barInitialScale.z);
        }
    }
}
