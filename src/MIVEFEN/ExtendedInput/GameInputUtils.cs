/*
 * Helpers for finding which key codes are held and for classifying codes by name. The static
 * constructor collects every KeyCode enum value once. The scans then call Input.GetKey on each
 * value, optionally filtered by a predicate. Classification tests substrings of the enum name
 * rather than numeric ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Input = UnityEngine.Input;

namespace MIVEFEN.ExtendedInput
{
    public static class GameInputUtils
    {
        private static KeyCode[] allKeys = new KeyCode[] {};

        static GameInputUtils()
        {
            List<KeyCode> keyList = new List<KeyCode>();
		
            foreach (int key in Enum.GetValues(typeof(KeyCode)))
            {
                keyList.Add((KeyCode)key);
            }
		
            allKeys = keyList.ToArray();
        }
	
        //No keycode is excluded
        public static List<KeyCode> GetAllPressedKeyCodes()
        {
            List<KeyCode> keyList = new List<KeyCode>();

            foreach (KeyCode kc in allKeys)
            {
                if (Input.GetKey(kc))
                {
                    keyList.Add(kc);
                }
            }
		
            return keyList;
        }

        public static List<KeyCode> GetAllPressedKeyCodes(Predicate<KeyCode> validityPredicate)
        {
            List<KeyCode> keyList = new List<KeyCode>();

            foreach (KeyCode kc in allKeys)
            {
                // Input.GetKey is evaluated first, so the predicate only ever sees codes that are
                // held.
                if (Input.GetKey(kc) && validityPredicate(kc))
                {
                    keyList.Add(kc);
                }
            }

            return keyList;
        }

        public static bool IsMouseKey(KeyCode keyCode)
        {
            return keyCode.ToString().Contains("Mouse");
        }

        /// <summary>
        /// For example, "JoystickButton3" and "Joystick2Button3" both count as pad keys; only the
        /// first is generic and only the second is specific.
        /// </summary>
        public static bool IsPadKey(KeyCode keyCode)
        {
            return keyCode.ToString().Contains("Joystick");
        }

        public static bool IsGenericPadKey(KeyCode keyCode)
        {
            return keyCode.ToString().Contains("JoystickButton");
        }

        /// <summary>
        /// A name with a joystick number outside 1 to 4 passes IsPadKey but fails both this test
        /// and IsGenericPadKey.
        /// </summary>
        public static bool IsSpecificPadKey(KeyCode keyCode)
        {
            string eventName = keyCode.ToString();

            return eventName.Contains("Joystick1Button") || 
                   eventName.Contains("Joystick2Button") || 
                   eventName.Contains("Joystick3Button") || 
                   eventName.Contains("Joystick4Button");
        }
    }

}
