/*
 * Reads each GameAxis from the Unity input axis of the same name, using GetAxisRaw when raw is set
 * and the smoothed GetAxis otherwise; any other value reads as zero. Those axis names must exist
 * in the project's input settings, because Unity throws for an undefined axis name.
 */
using UnityEngine;
using Input = UnityEngine.Input;

namespace MIVEFEN.ExtendedInput.Internal
{
    public class StandardAxisGetter : AxisGetter
    {
        public override float GetAxis(GameAxis axis, bool raw)
        {
            switch (axis)
            {
                case GameAxis.Horizontal:
                    return raw ? Input.GetAxisRaw("Horizontal") : Input.GetAxis("Horizontal");
                case GameAxis.Vertical:
                    return raw ? Input.GetAxisRaw("Vertical") : Input.GetAxis("Vertical");
                case GameAxis.Horizontal2:
                    return raw ? Input.GetAxisRaw("Horizontal2") : Input.GetAxis("Horizontal2");
                case GameAxis.Vertical2:
                    return raw ? Input.GetAxisRaw("Vertical2") : Input.GetAxis("Vertical2");
            }

            return 0f;
        }
    }
}
