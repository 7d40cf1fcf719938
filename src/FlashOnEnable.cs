/*
 * Each time this object is enabled, asks the scene's RaceUI, if one exists, to flash for time
 * seconds.
 */
using UnityEngine;

public class FlashOnEnable : MonoBehaviour {
    public float time=0.5f;
	void OnEnable () {
        RaceUI raceUI = FindObjectOfType<RaceUI>();
        if (raceUI) {
            raceUI.Flash(time);
        }
	}
}
