using UnityEngine;

public class IntersceneScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // Clears popups left over from the previous scene.
        PopupManager.ClearAll();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    
}
