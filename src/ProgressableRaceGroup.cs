using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Races run one after another: each win moves CurrentStep on, until it reaches MaxStep.
/// </summary>
[Serializable]
public abstract class ProgressableRaceGroup<T> : RaceGroup<T> where T : ProgressableRaceData, new()
{
	[XmlIgnore]
	public int CurrentStep { get; set; }

	public int MaxStep
	{
		get { return races.Length; }
	}

	public bool IsCompleted()
	{
		return CurrentStep >= MaxStep;
	}

	/// <summary>
	/// Once completed the group stays on its last race.
	/// </summary>
	public override T GetCurrentRace()
	{
		return races[Mathf.Min(CurrentStep, MaxStep - 1)];
	}

	public override bool CanRace()
	{
		return base.CanRace() && !IsCompleted();
	}

	public bool Advance()
	{
		if (CurrentStep < MaxStep)
		{
			CurrentStep++;
			return true;
		}
		return false;
	}

	public override void Setup(int tier)
	{
		base.Setup(tier);
		foreach (T race in races)
		{
			race.groupMaxStep = MaxStep;
		}
	}

	public override string GetSaveString()
	{
		return CurrentStep.ToString();
	}

	public override void LoadFromString(string savedString)
	{
		CurrentStep = int.Parse(savedString);
	}
}
