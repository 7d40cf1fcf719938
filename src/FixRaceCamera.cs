using UnityEngine;

public class FixRaceCamera : MonoBehaviour {
	public Transform target;
	public Vector3 velocity;
	public float speed = 10f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void LateUpdate () {
		// speed is passed as SmoothDamp's smooth time, so larger values trail further behind.
		transform.position = Vector3.SmoothDamp(transform.position, target.position, ref velocity, speed);
	}
}
