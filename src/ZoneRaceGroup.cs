using System;
using System.Xml.Serialization;

/// <summary>
/// One street race per rank, indexed by the rank's number; the chosen rank picks the current race.
/// </summary>
[Serializable]
public class ZoneRaceGroup : RaceGroup<ZoneRaceData>
{
	[XmlIgnore]
	public ZoneRaceData.Rank Rank { get; private set; }

	public ZoneRaceGroup() : base()
	{
	}

	/// <summary>
	/// Returns the stored race of that rank, creating it when the group has none yet.
	/// </summary>
	public ZoneRaceData GetRace(ZoneRaceData.Rank rank)
	{
		int index = (int)rank;
		if (races.Length <= index)
		{
			Array.Resize(ref races, index + 1);
		}
		if (races[index] == null)
		{
			races[index] = new ZoneRaceData();
		}
		return races[index];
	}

	public void SetRank(ZoneRaceData.Rank rank)
	{
		Rank = rank;
	}

	public override ZoneRaceData GetCurrentRace()
	{
		return GetRace(Rank);
	}

	public override string DefaultNameId
	{
		get { return "map_label_zone"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_zone"; }
	}

	public override string GetSaveString()
	{
		return ((int)Rank).ToString();
	}

	public override void LoadFromString(string savedString)
	{
		Rank = (ZoneRaceData.Rank)int.Parse(savedString);
	}
}
