/*
 * Static entry point for bindings and input queries. It owns an InputKeys table that maps each
 * action to an array of key codes indexed by device. It answers pressed and down queries through
 * UnityEngine.Input and forwards axis reads to a StandardAxisGetter. Each SetKey, SwapKeys or
 * ResetToDefaults call writes the table as JSON to PlayerPrefs at once. Load replaces the table
 * from that string, and until Load runs the table holds the defaults set up by its constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVEFEN.ExtendedInput.Extensions.Printables;
using MIVEFEN.ExtendedInput.Internal;
using UnityEngine;

namespace MIVEFEN.ExtendedInput
{
    public static class GameInput
    {
        const string InputPrefsKey = "InputPrefs";
        
        /// <summary>
        /// Replaced wholesale by Load; all readers go through this field, so they see the new
        /// table.
        /// </summary>
        private static InputKeys inputKeys = new InputKeys();

        // Axes
        private static AxisGetter axisGetter = new StandardAxisGetter();

#region Basic input funcs
        public static int ConnectedControllerCount
        {
            get { return Input.GetJoystickNames().Length; }
        }


        public static KeyCode[] GetKeys(GameKey key)
        {
            return inputKeys[key];
        }

        /// <summary>
        /// None and Any have no single slot, so they yield null. An action missing from the table
        /// makes the indexer return null, so the element access then throws.
        /// </summary>
        public static KeyCode? GetKey(GameKey key, InputDeviceCode device)
        {
            if (device == InputDeviceCode.Any || device == InputDeviceCode.None)
            {
                return null;
            }

            int deviceIndex = GetDeviceIndex(device);
            return inputKeys[key][deviceIndex];
        }

        public static bool IsKeyBound(KeyCode keyCode)
        {
            return inputKeys.IsKeyBound(keyCode);
        }

        public static List<GameKey> GetBoundKeys(KeyCode keyCode)
        {
            return inputKeys.GetGameKeys(keyCode);
        }

        public static void SetKey(GameKey key, KeyCode keyCode, InputDeviceCode device, bool ignoreCollisions = false)
        {
            if (device == InputDeviceCode.Any || device == InputDeviceCode.None)
            {
                return;
            }

            // ignoreCollisions is inverted into swapExisting for the private overload.
            SetKey(GetDeviceIndex(device), key, keyCode, !ignoreCollisions);
        }

        /// <summary>
        /// The slot is written when the code is bound to no action or when swapExisting is false.
        /// If the code is already bound somewhere and swapExisting is true, no slot changes, yet
        /// Save still runs.
        /// </summary>
        static void SetKey(int inputDevice, GameKey key, KeyCode keyCode, bool swapExisting)
        {
            if (!IsKeyBound(keyCode) || !swapExisting)
            {
                inputKeys[key][inputDevice] = keyCode;
            }
            
            Save();
        }

        public static void SwapKeys(GameKey key1, GameKey key2, InputDeviceCode device)
        {
            inputKeys.SwapKeys(key1, key2, GetDeviceIndex(device));
            Save();
        }

        /// <summary>
        /// The enum's numeric value is used directly as the array index, so it has to line up with
        /// the slot order in GameInputDefaults: keyboard key first, joystick button second.
        /// </summary>
        static int GetDeviceIndex(InputDeviceCode device)
        {
            return (int)device;
        }

        #endregion

        #region Axes

        public static float GetAxis(GameAxis axis, bool raw = true)
        {
            return axisGetter.GetAxis(axis, raw);
        }

        #endregion Axes

        #region IsPressed/IsDown

        public static bool IsKeyPressed(GameKey gameKey)
        {
            return IsKeyPressed(inputKeys[gameKey]);
        }

        /// <summary>
        /// Any checks every slot of the action, Keyboard and GamePad each check one slot, and None
        /// or any other value reports false.
        /// </summary>
        public static bool IsKeyPressed(GameKey gameKey, InputDeviceCode device)
        {
            switch (device)
            {
                case InputDeviceCode.Any:
                    return IsKeyPressed(inputKeys[gameKey]);
                case InputDeviceCode.Keyboard:
                    return IsKeyPressed(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.GamePad:
                    return IsKeyPressed(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.None:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true as soon as one code is held; an empty array gives false.
        /// </summary>
        static bool IsKeyPressed(KeyCode[] keys)
        {
            bool isDown = false;
            for (int i = 0; i < keys.Length; i++)
            {
                var key = keys[i];
                if (IsKeyPressed(key))
                {
                    isDown = true;
                    break;
                }
            }

            return isDown;
        }

        static bool IsKeyPressed(KeyCode key)
        {
            return Input.GetKey(key);
        }

        /// <summary>
        /// The down variants use Input.GetKeyDown, which is true only on the frame a key went down.
        /// The pressed variants use Input.GetKey, which is true on every frame the key is held.
        /// </summary>
        public static bool IsKeyDown(GameKey gameInputKey)
        {
            return IsKeyDown(inputKeys[gameInputKey]);
        }

        public static bool IsKeyDown(GameKey gameKey, InputDeviceCode device)
        {
            switch (device)
            {
                case InputDeviceCode.Any:
                    return IsKeyDown(inputKeys[gameKey]);
                case InputDeviceCode.Keyboard:
                    return IsKeyDown(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.GamePad:
                    return IsKeyDown(inputKeys[gameKey][GetDeviceIndex(device)]);
                case InputDeviceCode.None:
                    return false;
                default:
                    return false;
            }
        }

        static bool IsKeyDown(KeyCode[] keys)
        {
            bool isDown = false;
            for (int i = 0; i < keys.Length; i++)
            {
                var key = keys[i];
                if (IsKeyDown(key))
                {
                    isDown = true;
                    break;
                }
            }

            return isDown;
        }

        static bool IsKeyDown(KeyCode key)
        {
            return Input.GetKeyDown(key);
        }

        #endregion IsPressed/IsDown

        #region InputSave

        public static void ResetToDefaults()
        {
            ResetInputToDefaults();
        }

        static void ResetInputToDefaults()
        {
            inputKeys.Reset();
            Save();
        }

        public static void Save()
        {
            PlayerPrefs.SetString(InputPrefsKey, inputKeys.GetSaveString());
            // PlayerPrefs.Save writes the preferences out now instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A missing or empty entry resets to defaults and saves without calling onComplete. A
        /// parse failure reports false with the exception message, then resets, which overwrites
        /// the stored string with the defaults. Success reports true with an empty message.
        /// </summary>
        public static void Load(Action<bool, string> onComplete = null)
        {
            var saveString = PlayerPrefs.GetString(InputPrefsKey);
            if (string.IsNullOrEmpty(saveString))
            {
                ResetInputToDefaults();
                return;
            }

            try
            {
                inputKeys = InputKeys.FromString(saveString);
                onComplete?.Invoke(true, string.Empty);
            }
            catch (Exception e)
            {
                onComplete?.Invoke(false, e.Message);
                ResetInputToDefaults();
            }
        }

        #endregion InputSave

        #region Debug

        /// <summary>
        /// Builds a multi-line report of the bindings, the currently held codes and the four axes.
        /// </summary>
        public static string GetDebugString()
        {
            return
                "Binds: " + inputKeys.GetDebugString() +
                "\n\n Current keys: " + GameInputUtils.GetAllPressedKeyCodes().ToPrintableString(PrintDir.Vertical) +
                "\n\n Current axes:" +
                "\nHorizontal: " + GetAxis(GameAxis.Horizontal) +
                "\nVertical: " + GetAxis(GameAxis.Vertical) +
                "\nHorizontal2: " + GetAxis(GameAxis.Horizontal2) +
                "\nVertical2: " + GetAxis(GameAxis.Vertical2);
        }

        #endregion Debug

        static string GetTag()
        {
            return "[GameInput] ";
        }
    }
}
