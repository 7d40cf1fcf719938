using System;

/// <summary>
/// A race that is one step of a progressable group; step is its 0-based place in the group.
/// </summary>
[Serializable]
public abstract class ProgressableRaceData : RaceData
{
	public int step;
	/// <summary>
	/// Set by the owning group's Setup.
	/// </summary>
	internal int groupMaxStep;

	/// <summary>
	/// Share of the group that this race's step stands for, e.g. step 5 of 20 gives 0.25.
	/// </summary>
	public float Progress
	{
		get { return (float)step / groupMaxStep; }
	}
}
