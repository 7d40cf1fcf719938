/*
 * Keeps a static reference to whichever enabled camera with this component last rendered.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	public static Camera current;
	private Camera cam;
	
	// Use this for initialization
	void Start () {
		cam = this.GetComponent<Camera>();
	}

	void OnPreRender(){
		// Until Start runs cam is null and nothing is set; the last such camera to render in a
		// frame ends as current.
		if(cam && cam.enabled) current = cam;
	}
}
