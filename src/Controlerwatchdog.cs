/*
 * Persists across scene loads and checks the first joystick name every frame to track one
 * controller. A non-empty name while disconnected shows the navigation visualizer. An empty name
 * while connected hides the visualizer and opens a controller-disconnected popup.
 */
using UnityEngine;
using MIVEFEN.ExtendedInput.Navigation;

public class ControlerWatchdog : MonoBehaviour {
    
    /// <summary>
    /// The two flags are always set as opposites. Starting as disconnected matches the visualizer
    /// being hidden in Start.
    /// </summary>
    bool controlerConnected = false;
    bool controlerDisconnected = true;
	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        
        NavigationManager.HideVisualizer();
        
    }

    // Update is called once per frame
    void Update () {
        if(Input.GetJoystickNames().Length > 0 && controlerDisconnected && !string.IsNullOrEmpty(Input.GetJoystickNames()[0]))
        {
            controlerConnected = true;
            controlerDisconnected = false;
            NavigationManager.ShowVisualizer();
        }
        if(Input.GetJoystickNames().Length > 0 && string.IsNullOrEmpty(Input.GetJoystickNames()[0]) && controlerConnected)
        {
            controlerDisconnected = true;
            controlerConnected = false;
            
            var popup = PopupManager.GetCleanCharPopup();
            popup.Init(null);
            popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_okay"));
            popup.SetPic("controller_disconnected");
            popup.SetBody("controller_disconnected");
            popup.transform.SetLocalPositionZ(-150);
				
            NavigationManager.HideVisualizer();
        }
    }
}
