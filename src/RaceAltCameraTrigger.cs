using UnityEngine;

public class RaceAltCameraTrigger : MonoBehaviour {

	// Properties
	public RaceCameraControl control;
	public string playerColliderName;

	// Refs

	// Fields

	// Static methods

	// Details

	
	// MonoBehaviour methods
	
	// Labels
	void OnTriggerEnter(Collider col) {
		// Matched by GameObject name, so the player collider must keep exactly this name.
		if(col.name == playerColliderName) {
			control.SwitchToStandardCloseCam();
		}
	}
	
	void OnTriggerExit(Collider col) {
		if(col.name == playerColliderName) {
			control.SwitchToStandardCam();
		}
	}
}
