/*
 * Drives a rebinding screen in Unity. Show fills each item from the current gamepad bindings, and
 * ItemPressed opens a listening session for that item's action. While listening, Update first
 * skips a fixed number of frames, then looks for exactly one held key. It then either cancels,
 * flags the key as invalid, or binds it through GameInput, swapping it with another action that
 * already uses it. Starting a session sets NavigationManager.SuppressedByRebind, and finishing or
 * cancelling clears it only after a short real-time delay run as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Example
{
    public class InputBindingWindow : MonoBehaviour
    {
        /// <summary>
        /// Number of frames Update ignores after each StartKeyDetect; detectDelayFramesToGo is
        /// reset to this and counted down once per frame before any key is read.
        /// </summary>
        private const int DetectDelayFrames = 15;

        /// <summary>
        /// Passed to pauseBind.SetActive in Refresh; it starts false and nothing in this class
        /// changes it, so the pause item stays hidden.
        /// </summary>
        private bool isPauseRebindable = false;

        public InputBindingItem throttleBind;
        public InputBindingItem brakeBind;
        public InputBindingItem nitroBind;
        public InputBindingItem camChangeBind;
        public InputBindingItem pauseBind;

        public GameObject bindingKeyOverlay;
        public TextMesh bindingKeyLabel;

        public GameObject invalidGroup;

        private bool isDetectingKey = false;
        /// <summary>
        /// The action being rebound and whether its keyboard or gamepad slot is targeted;
        /// StartKeyDetect sets both and they are read until the session ends.
        /// </summary>
        private GameKey waitingForGameKey;
        private bool waitingForKeyboard;
        /// <summary>
        /// Chooses the branch in IsPadKeyValid: true admits only the shared JoystickButtonN codes,
        /// false admits only the per-joystick Joystick1Button to Joystick4Button codes.
        /// </summary>
        private bool useOnlyGenericPadInputs = true;


        private int detectDelayFramesToGo = DetectDelayFrames;

        /// <summary>
        /// Codes that IsKeyValid refuses on top of its device rules; the list starts empty and
        /// nothing here adds to it.
        /// </summary>
        private List<KeyCode> nonBindableKeys = new List<KeyCode>();

        public void Show()
        {
            // Refresh runs before activation so the labels are already current when the window
            // appears.
            Refresh();
            gameObject.SetActive(true);
            
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public bool IsRebinding()
        {
            return isDetectingKey;
        }

        /// <summary>
        /// Every item shows its gamepad slot; the brake item reads GameKey.Shift.
        /// </summary>
        void Refresh()
        {
            throttleBind.SetKey(GameInput.GetKey(GameKey.Throttle, InputDeviceCode.GamePad));
            brakeBind.SetKey(GameInput.GetKey(GameKey.Shift, InputDeviceCode.GamePad));
            nitroBind.SetKey(GameInput.GetKey(GameKey.Nitro, InputDeviceCode.GamePad));
            camChangeBind.SetKey(GameInput.GetKey(GameKey.ChangeCam, InputDeviceCode.GamePad));
            pauseBind.SetActive(isPauseRebindable);
            pauseBind.SetKey(GameInput.GetKey(GameKey.Pause, InputDeviceCode.GamePad));
        }

        private void Update()
        {
            if (!isDetectingKey)
            {
                //"Listening" mode is not active
                return;
            }
            
            if (detectDelayFramesToGo > 0)
            {
                --detectDelayFramesToGo;
                return;
            }
            
            var currentlyPressedKeys = GetPressedKeys();

            // A frame with no held key or with several is skipped, so holding two pad buttons
            // leaves the session waiting until only one remains.
            if (currentlyPressedKeys.Count != 1)
            {
                //Only allow detecting for one key at a time
                return;
            }

            // IsSameKey checks both the keyboard and gamepad slots, so pressing the target's
            // keyboard key also cancels a gamepad session.
            if (IsSameKey(currentlyPressedKeys[0]))
            {
                //Cancel detect
                CancelDetect();
                return;
            }

            if (!IsKeyValid(currentlyPressedKeys[0]))
            {
                //"Invalid key" mode
                ShowInvalidButton();
                return;
            }

            SetCurrentKey(currentlyPressedKeys[0]);
        }

        /// <summary>
        /// Mouse codes are always refused; otherwise the key must match the session's device. For
        /// example, Space is refused while waiting for the gamepad because its name lacks
        /// "Joystick", and JoystickButton2 is refused while waiting for the keyboard.
        /// </summary>
        bool IsKeyValid(KeyCode keyCode)
        {
            if (GameInputUtils.IsMouseKey(keyCode))
            {
                return false;
            }
            
            if (waitingForKeyboard && GameInputUtils.IsPadKey(keyCode))
            {
                return false;
            }

            if (!waitingForKeyboard && !GameInputUtils.IsPadKey(keyCode))
            {
                return false;
            }

            if (nonBindableKeys.Contains(keyCode))
            {
                return false;
            }
            
            return true;
        }

        bool IsSameKey(KeyCode keyCode)
        {
            return GameInput.GetKey(waitingForGameKey, InputDeviceCode.Keyboard) == keyCode || GameInput.GetKey(waitingForGameKey, InputDeviceCode.GamePad) == keyCode;
        }
    
        /// <summary>
        /// Keyboard and mouse codes pass this filter untouched; only pad codes are narrowed by
        /// IsPadKeyValid, and IsKeyValid later sorts out device mismatches.
        /// </summary>
        List<KeyCode> GetPressedKeys()
        {
            return GameInputUtils.GetAllPressedKeyCodes(IsPressedKeyValid);
        }

        bool IsPressedKeyValid(KeyCode keyCode)
        {
            return !GameInputUtils.IsPadKey(keyCode) || IsPadKeyValid(keyCode);
        }

        /// <summary>
        /// For example, with useOnlyGenericPadInputs true, Joystick1Button0 is dropped because its
        /// name lacks the substring "JoystickButton", while JoystickButton0 is kept.
        /// </summary>
        bool IsPadKeyValid(KeyCode keyCode)
        {
            if (useOnlyGenericPadInputs)
            {
                return GameInputUtils.IsGenericPadKey(keyCode);
            }
            else
            {
                return GameInputUtils.IsSpecificPadKey(keyCode);
            }
        }

        /// <summary>
        /// Finds every action that already uses the pressed key on any device. Update has already
        /// cancelled if the key belongs to the target, so the target is never among them. The first
        /// non-menu action is swapped with the target on the session's device. For example, waiting
        /// for Throttle on the pad and pressing Shift's default JoystickButton3 leaves Throttle
        /// with JoystickButton3 and Shift with JoystickButton9. If only menu actions use the key,
        /// such as JoystickButton1 for Back, it is written with collisions ignored, and Back keeps
        /// it too.
        /// </summary>
        void SetCurrentKey(KeyCode keyCode)
        {
            //See if the pressed key is already bound to a key
            var boundKeys = GameInput.GetBoundKeys(keyCode);

            //We don't want to swap the key with select or navigation/menu keys
            var swappableKeyIndex = boundKeys.FindIndex(key => !IsMenuKey(key));

            // default(GameKey?) is null, so swap below is false exactly when FindIndex found no
            // non-menu action.
            GameKey? swappableKey = swappableKeyIndex == -1 ? default(GameKey?) : boundKeys[swappableKeyIndex];
            
            var swap = swappableKey != null;
            var deviceCode = waitingForKeyboard ? InputDeviceCode.Keyboard : InputDeviceCode.GamePad;
            if (swap)
            {
                // The swap exchanges the two actions' current keys on the chosen device and saves.
                GameInput.SwapKeys(swappableKey.Value, waitingForGameKey, deviceCode);
            }
            else
            {
                GameInput.SetKey(waitingForGameKey, keyCode, deviceCode, true);
            }
            FinishDetect();
        }

        bool IsMenuKey(GameKey gameKey)
        {
            return gameKey == GameKey.Accept || gameKey == GameKey.Back || gameKey == GameKey.MenuLeft || gameKey == GameKey.MenuRight;
        }
    
        /// <summary>
        /// Resets the frame countdown and sets the navigation suppression flag; calling it again
        /// mid-session restarts the countdown with the new target.
        /// </summary>
        public void StartKeyDetect(bool keyboard, GameKey gameKey)
        {
            detectDelayFramesToGo = DetectDelayFrames;
            isDetectingKey = true;
            bindingKeyOverlay.SetActive(true);
            waitingForGameKey = gameKey;
            waitingForKeyboard = keyboard;
            NavigationManager.SuppressedByRebind = true;
        }

        /// <summary>
        /// Unlike CancelDetect, this refreshes the item labels because a binding may have changed.
        /// </summary>
        public void FinishDetect()
        {
            isDetectingKey = false;
            bindingKeyOverlay.SetActive(false);
            Refresh();
            StartCoroutine(DelayedClearSuppression());
        }

        public void CancelDetect()
        {
            isDetectingKey = false;
            bindingKeyOverlay.SetActive(false);
            StartCoroutine(DelayedClearSuppression());
        }
        
        private IEnumerator DelayedClearSuppression()
        {
            //Prevents an issue where after rebinding via keyboard the navigation
            //registered the action key as navigation confirm in a very emphemeral way
            float time = 0.1f;
            float lastRealtime = Time.realtimeSinceStartup;
            while (time > 0)
            {
                time -= Time.realtimeSinceStartup - lastRealtime;
                lastRealtime = Time.realtimeSinceStartup;
                yield return null;
            }
            NavigationManager.SuppressedByRebind = false;
        }

        void ShowInvalidButton()
        {
            invalidGroup.SetActive(true);
            StartCoroutine(DelayedHideInvalidButton());
        }

        IEnumerator DelayedHideInvalidButton()
        {
            // Uses the same real-time countdown as DelayedClearSuppression, here for one second;
            // each ShowInvalidButton call starts its own coroutine.
            float time = 1f;
            float lastRealtime = Time.realtimeSinceStartup;
            while (time > 0)
            {
                time -= Time.realtimeSinceStartup - lastRealtime;
                lastRealtime = Time.realtimeSinceStartup;
                yield return null;
            }
            HideInvalidButton();
        }

        void HideInvalidButton()
        {
            invalidGroup.SetActive(false);
        }

        public void ItemPressed(InputBindingItem bindItem)
        {
            bindingKeyLabel.text = bindItem.label.text;
            // The session always targets the gamepad slot, since false is passed for keyboard.
            StartKeyDetect(false, bindItem.key);
        }

        void CancelInputAction()
        {
            CancelDetect();
        }

        void ResetBindingsButtonAction()
        {
            // Restores and saves both device slots of every default action, then Refresh shows the
            // result.
            GameInput.ResetToDefaults();
            Refresh();
        }
    }
}
