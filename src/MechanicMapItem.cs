/*
 * Shows its race group only while PlayerData.MechanicRaces is positive, rechecking each time the
 * item is enabled.
 */
using UnityEngine;

public class MechanicMapItem : MapItem {
	public GameObject raceGroup;

	public TextMesh raceDisplay;

	private void OnEnable() {
		raceGroup.SetActive(PlayerData.MechanicRaces > 0);
	}
}
