using UnityEngine;

public class FPSCounter : MonoBehaviour {

	public TextMesh text;
	
	int frame = 0;
	
	// Use this for initialization
	void Start () {
	
	}//-----------------------------
	
	// Update is called once per frame
	void Update () {
		// Rewrites the text every fourth frame, using only that one frame's delta time.
		if(frame > 3){
			text.text = (1f/Time.deltaTime).ToString();
			frame = 0;
		}
		frame++;
	
	}//-----------------------------
}
