/*
 * Shows the fireworks object when asked.
 */
using UnityEngine;

public class FireworksController : MonoBehaviour {

    public GameObject fireworks;

	public void StartFireworks(){
		fireworks.SetActive(true);
	}
}
