/*
 * Creates the navigation manager with a null argument on start; OnGUI draws nothing.
 */
using UnityEngine;
using MIVEFEN.ExtendedInput.Navigation;

namespace MIVEFEN.ExtendedInput.Example {
    public class ExampleMain : MonoBehaviour {
        void Start() {
            NavigationManager.Create(null);
        }

        void OnGUI() {
        }
    }
}
