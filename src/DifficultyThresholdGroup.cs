/*
 * Holds three float time limits for the easy, challenging and hard levels, and is serializable so
 * the values can be stored.
 */
using System;

[Serializable]
public struct DifficultyThresholdGroup
{
	public float easyTime;
	public float challengingTime;
	public float hardTime;
	
	public DifficultyThresholdGroup(float easyTime, float challengingTime, float hardTime)
	{
		this.easyTime = easyTime;
		this.challengingTime = challengingTime;
		this.hardTime = hardTime;
	}
}
