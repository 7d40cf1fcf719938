/*
 * Live binding table: currentMapping maps each action to a device-indexed array of key codes.
 * definedKeys fixes which actions are searched and in what order, both taken from
 * GameInputDefaults at construction. The indexer hands out the stored arrays themselves, so any
 * write into them changes the binding. GetSaveString copies the mapping into the saves list and
 * serializes the object with LitJson; FromString deserializes it and copies the saved arrays back
 * into the mapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVEFEN.ExtendedInput.Extensions.Printables;
using MIVEFEN.LitJson;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Internal
{
    public class InputKeys
    {
        private Dictionary<GameKey, KeyCode[]> currentMapping;
        /// <summary>
        /// Filled only by GetSaveString and read only by FromString.
        /// </summary>
        [JsonInclude] private List<KeySave> saves;

        /// <summary>
        /// IsKeyBound, GetGameKey and GetGameKeys search only these actions, in this order.
        /// </summary>
        private GameKey[] definedKeys;

        public readonly int version = 1;

        public InputKeys()
        {
            currentMapping = new Dictionary<GameKey, KeyCode[]>(new GameKeyEqualityComparer());

            var definedKeysList = new List<GameKey>();
        
            foreach (var kvPair in GameInputDefaults.mapping)
            {
                // Cloned so that edits to the live arrays leave the defaults untouched for Reset.
                currentMapping[kvPair.Key] = kvPair.Value.Clone() as KeyCode[];
                definedKeysList.Add(kvPair.Key);
            }

            definedKeys = definedKeysList.ToArray();
        }

        /// <summary>
        /// Returns null for an action not in the table, so callers that index the result then
        /// throw.
        /// </summary>
        public KeyCode[] this[GameKey key]
        {
            get
            {
                KeyCode[] keys = null;
                if (currentMapping.TryGetValue(key, out keys))
                {
                    return keys;
                }

                return null;
            }
        }

        public void SetKey(int inputDevice, GameKey key, KeyCode keyCode)
        {
            this[key][inputDevice] = keyCode;
        }

        /// <summary>
        /// A match in any device slot of any defined action counts.
        /// </summary>
        public bool IsKeyBound(KeyCode keyCode)
        {
            for (int i = 0; i < definedKeys.Length; i++)
            {
                if (IsKeyBound(definedKeys[i], keyCode))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        public bool IsKeyBound(GameKey key, KeyCode keyCode)
        {
            foreach (var currKey in this[key])
            {
                if (currKey == keyCode)
                {
                    return true;
                }
            }

            return false;
        }

        public GameKey? GetGameKey(KeyCode keyCode)
        {
            for (int i = 0; i < definedKeys.Length; i++)
            {
                if (IsKeyBound(definedKeys[i], keyCode))
                {
                    return definedKeys[i];
                }
            }

            return null;
        }

        /// <summary>
        /// With default bindings, JoystickButton0 yields both Accept and Nitro.
        /// </summary>
        public List<GameKey> GetGameKeys(KeyCode keyCode)
        {
            List<GameKey> foundGameKeys = new List<GameKey>();
            for (int i = 0; i < definedKeys.Length; i++)
            {
                if (IsKeyBound(definedKeys[i], keyCode))
                {
                    foundGameKeys.Add(definedKeys[i]);
                }
            }

            return foundGameKeys;
        }

        /// <summary>
        /// Exchanges one slot only; for example, swapping Throttle and Shift on slot 1 with
        /// defaults gives Throttle JoystickButton3 and Shift JoystickButton9 and leaves their
        /// keyboard keys alone.
        /// </summary>
        public void SwapKeys(GameKey key1, GameKey key2, int inputDevice)
        {
            KeyCode key1Code = this[key1][inputDevice];
            KeyCode key2Code = this[key2][inputDevice];
            
            this[key1][inputDevice] = key2Code;
            this[key2][inputDevice] = key1Code;
        }

        /// <summary>
        /// Writes slots 0 and 1 in place, so the arrays keep their identity and references handed
        /// out by the indexer stay valid.
        /// </summary>
        public void Reset()
        {
            foreach (var defaultKV in GameInputDefaults.mapping)
            {
                var currentMappingKeys = currentMapping[defaultKV.Key];
                currentMappingKeys[0] = defaultKV.Value[0];
                currentMappingKeys[1] = defaultKV.Value[1];
            }
        }
        
        /// <summary>
        /// The saves list is rebuilt on each call and holds the live arrays, so the JSON reflects
        /// the mapping at the moment of the call.
        /// </summary>
        public string GetSaveString()
        {
            saves = new List<KeySave>();
            foreach (var kv in currentMapping)
            {
                saves.Add(new KeySave(kv.Key, kv.Value));
            }

            var saveString = JsonMapper.ToJson(this);
            return saveString;
        }

        public static InputKeys FromString(string saveString)
        {
            InputKeys inputKeys = JsonMapper.ToObject<InputKeys>(saveString);
            // Each saved entry replaces that action's array; actions without an entry keep
            // whatever array the new object already holds.
            foreach (var save in inputKeys.saves)
            {
                inputKeys.currentMapping[save.key] = save.keyCodes;
            }

            return inputKeys;
        }

        public string GetDebugString()
        {
            return definedKeys.ToPrintableString(definedKey => definedKey + " - " + ArrayExtensions.ToPrintableString(this[definedKey]),
                PrintDir.Vertical);
        }
    }

    /// <summary>
    /// One action with its key codes in slot order; this is the unit stored in the saves list.
    /// </summary>
    [Serializable]
    public class KeySave
    {
        public GameKey key;
        public KeyCode[] keyCodes;

        public KeySave()
        {
        }

        public KeySave(GameKey key, KeyCode[] keyCodes)
        {
            this.key = key;
            this.keyCodes = keyCodes;
        }
    }
}
