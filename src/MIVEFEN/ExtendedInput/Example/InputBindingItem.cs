/*
 * Shows one row of a key binding window: it displays a key name, shortened for gamepad keys, and
 * sends presses to its parent window.
 */
using System;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Example{
	public class InputBindingItem : MonoBehaviour {
		public InputBindingWindow parent;
		public TextMesh label;
		public GameKey key;
		public TextMesh keyNameDisplay;

		public void SetKey(KeyCode? keyCode)
		{
			// A null nullable key shows "N/A".
			string name = keyCode != null ? keyCode.ToString() : "N/A";
			keyNameDisplay.text = GetCleanedUpName(name);
		}

		public void SetKey(KeyCode keyCode)
		{
			string name = keyCode.ToString();
			keyNameDisplay.text = GetCleanedUpName(name);
		}

		public string GetCleanedUpName(string name){
			string cleanName = name;
			if(cleanName.Contains("Joystick")){
				// Joystick1Button3 becomes Pad1B3; the Button replacement runs only for names that
				// contain Joystick.
				cleanName = name.Replace("Joystick", "Pad").Replace("Button", "B");
			}
			return cleanName;
		}

		public void SetActive(bool active){
			gameObject.SetActive(active);
		}
	
		void PressAction () {
			parent.ItemPressed(this);
		}
	}
}
