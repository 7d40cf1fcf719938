/*
 * Holds the default binding for each action as a two-element array, keyboard key first and
 * joystick button second, built once by the static constructor. InputKeys clones these arrays when
 * it is created and copies their values back on Reset, so rebinding never edits this table.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVEFEN.ExtendedInput.Extensions.Printables;
using MIVEFEN.ExtendedInput.Internal;
using UnityEngine;
using Input = UnityEngine.Input;

namespace MIVEFEN.ExtendedInput
{
    public static class GameInputDefaults
    {
        public static readonly Dictionary<GameKey, KeyCode[]> mapping;

        static GameInputDefaults()
        {
            mapping = new Dictionary<GameKey, KeyCode[]>();

            // Escape is the keyboard key for both Back and Pause, and JoystickButton0 is the pad
            // button for both Accept and Nitro, so GetBoundKeys on either code returns two
            // actions.
            mapping.Add(GameKey.Back, new[] {KeyCode.Escape, KeyCode.JoystickButton1});
            mapping.Add(GameKey.Accept, new[] {KeyCode.Return, KeyCode.JoystickButton0});
            mapping.Add(GameKey.Pause, new[] {KeyCode.Escape, KeyCode.JoystickButton7});
            mapping.Add(GameKey.Throttle, new[] {KeyCode.UpArrow, KeyCode.JoystickButton9});
            mapping.Add(GameKey.Shift, new[] {KeyCode.DownArrow, KeyCode.JoystickButton3});
            mapping.Add(GameKey.Nitro, new[] {KeyCode.LeftShift, KeyCode.JoystickButton0});
            mapping.Add(GameKey.ChangeCam, new[] {KeyCode.C, KeyCode.JoystickButton2});
            mapping.Add(GameKey.MenuLeft, new[] {KeyCode.LeftBracket, KeyCode.JoystickButton4});
            mapping.Add(GameKey.MenuRight, new[] {KeyCode.RightBracket, KeyCode.JoystickButton5});
        }
    }
}
