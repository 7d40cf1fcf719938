/*
 * Axis reader that lets four joystick buttons stand in for the first stick. On the frame
 * JoystickButton7 or JoystickButton5 goes down, Horizontal reads -1 or 1, and JoystickButton6 or
 * JoystickButton4 does the same for Vertical. At all other times each axis is read from the Unity
 * input axis of the same name.
 */
using UnityEngine;
using Input = UnityEngine.Input;

namespace MIVEFEN.ExtendedInput.Internal
{
    public class AppleAxisGetter : AxisGetter
    {
        public override float GetAxis(GameAxis axis, bool raw)
        {
            switch (axis)
            {
                case GameAxis.Horizontal:
                {
                    // GetKeyDown is true only on the press frame, so a held button gives -1 for
                    // one frame and then the stick value. If both buttons go down together, the
                    // negative one wins because it is checked first.
                    if (Input.GetKeyDown(KeyCode.JoystickButton7))
                        return -1f;
				
                    if (Input.GetKeyDown(KeyCode.JoystickButton5))
                        return 1f;
				

                    return raw ? Input.GetAxisRaw("Horizontal") : Input.GetAxis("Horizontal");
                }
                case GameAxis.Vertical:
                {
                    if (Input.GetKeyDown(KeyCode.JoystickButton6))
                        return -1f;
				
                    if (Input.GetKeyDown(KeyCode.JoystickButton4))
                        return 1f;
				

                    return raw ? Input.GetAxisRaw("Vertical") : Input.GetAxis("Vertical");
                }
                case GameAxis.Horizontal2:
                    return raw ? Input.GetAxisRaw("Horizontal2") : Input.GetAxis("Horizontal2");
                case GameAxis.Vertical2:
                    return raw ? Input.GetAxisRaw("Vertical2") : Input.GetAxis("Vertical2");
            }
		
            // Any other GameAxis value reads as zero.
            return 0f;
        }
    }
}
