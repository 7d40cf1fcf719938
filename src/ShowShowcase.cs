/*
 * Shares the car showcase between owners: enabling or disabling this object notifies the showcase
 * under its owner tag, and the "CarGroup" owner keeps the showcase active.
 */
using UnityEngine;

public class ShowShowcase : MonoBehaviour {

	public CarShowcase showcase;
	public string owner;

	void Start()
	{
	}

	void Update()
	{
		if (owner == "CarGroup" && !showcase.gameObject.activeSelf)
		{
			showcase.gameObject.SetActive(true);
		}
	}

	void OnEnable () {
		showcase.SetActive(true, owner);
	}

	void OnDisable () {
		showcase.SetActive(false, owner);
	}
}
