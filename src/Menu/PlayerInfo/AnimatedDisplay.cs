/*
 * Shows an integer in a text field and can count it from its old value to a new one. While
 * enabled, Update steps animProgress by elapsed seconds times speed, so at speed 1 the count takes
 * about one second. Update then snaps to the target and disables itself. The component's enabled
 * flag is the animation switch. SetImmediate and StopAnimation turn it off.
 */
using UnityEngine;

namespace Menu.PlayerInfo
{
    public class AnimatedDisplay : NamespacedMonoBehaviour
    {
        public SpritableTextMeshPro display;
        int val, prevVal, nextVal;

        float animProgress;

        bool isBeingAnimated;

        float speed = 1f;

        void Awake()
        {
            enabled = isBeingAnimated;
        }

        public void SetImmediate(int newVal)
        {
            enabled = false;
            // SetImmediate does not touch nextVal, so a later StopAnimation call has no effect
            // because enabled is already false.
            this.val = newVal;
            Refresh();
        }

        public void SetAnimated(int newVal)
        {
            // Calling with the value already shown starts nothing. Calling mid-animation restarts
            // from the intermediate value on screen.
            if(val != newVal)
            {
                animProgress = 0f;
                nextVal = newVal;
                prevVal = val;
                enabled = true;
            }
        }

        void Update()
        {
            if (animProgress < 1f)
            {
                animProgress += Time.deltaTime*speed;
                // The cast truncates toward zero, e.g. from 0 to 100 at progress 0.505 the lerp
                // gives 50.5 and shows 50.
                val = (int)Mathf.Lerp(prevVal, nextVal, animProgress);
                Refresh();
            }
            else
            {
                val = nextVal;
                Refresh();
                enabled = false;
            }
        }

        public void StopAnimation()
        {
            if (enabled)
            {
                val = nextVal;
                enabled = false;
                Refresh();
            }
        }

        void Refresh()
        {
            // "n0" prints no decimals, with group separators taken from
            // FormatHelper.numberFormatter.
            display.SetText(val.ToString("n0", FormatHelper.numberFormatter));
        }
    }
}
