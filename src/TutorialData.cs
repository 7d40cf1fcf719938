/*
 * Holds tutorial tuning defaults: one retry for each race type and a duration of four.
 */
using UnityEngine;

public class TutorialData
{
	public int maxPerfectRetries = 1;
	public int maxStreetRaceRetries = 1;
	public float changedTooFastDuration = 4f;
}
