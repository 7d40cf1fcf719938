using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// All race groups of one map tier, plus the mechanic's place on that tier's map.
/// </summary>
[Serializable]
public class RaceTier
{
	public BossRaceGroup bossRaceGroup = new BossRaceGroup();
	public ZoneRaceGroup zoneRaceGroup = new ZoneRaceGroup();
	public InfluenceRaceGroup influenceRaceGroup = new InfluenceRaceGroup();
	public DailyRaceGroup dailyRaceGroup = new DailyRaceGroup();
	public ModifiedRaceGroup modifiedGroup = new ModifiedRaceGroup();
	public LimitedRaceGroup limitedRaceGroup = new LimitedRaceGroup();
	public MasterRaceGroup masterRaceGroup = new MasterRaceGroup();

	public bool mechanicUnlocked;
	public Vector2 mechanicPosition;
	public float mechanicScale = 1f;

	/// <summary>
	/// 1-based.
	/// </summary>
	[XmlIgnore]
	public int Tier { get; set; }

	public RaceTier()
	{
	}

	public void Setup(int tier)
	{
		Tier = tier;
		bossRaceGroup.Setup(tier);
		zoneRaceGroup.Setup(tier);
		influenceRaceGroup.Setup(tier);
		dailyRaceGroup.Setup(tier);
		modifiedGroup.Setup(tier);
		limitedRaceGroup.Setup(tier);
		masterRaceGroup.Setup(tier);
	}

	public void LockAllRaces()
	{
		SetAllUnlocked(false);
	}

	public void UnlockAllRaces()
	{
		SetAllUnlocked(true);
	}

	private void SetAllUnlocked(bool unlocked)
	{
		bossRaceGroup.isUnlocked = unlocked;
		zoneRaceGroup.isUnlocked = unlocked;
		influenceRaceGroup.isUnlocked = unlocked;
		dailyRaceGroup.isUnlocked = unlocked;
		modifiedGroup.isUnlocked = unlocked;
		limitedRaceGroup.isUnlocked = unlocked;
		masterRaceGroup.isUnlocked = unlocked;
		mechanicUnlocked = unlocked;
	}

	public void UnlockRace(RaceVariant variant)
	{
		switch (variant)
		{
			case RaceVariant.Boss: bossRaceGroup.isUnlocked = true; break;
			case RaceVariant.Zone: zoneRaceGroup.isUnlocked = true; break;
			case RaceVariant.Influence: influenceRaceGroup.isUnlocked = true; break;
			case RaceVariant.Daily: dailyRaceGroup.isUnlocked = true; break;
			case RaceVariant.Modified: modifiedGroup.isUnlocked = true; break;
			case RaceVariant.Limited: limitedRaceGroup.isUnlocked = true; break;
			case RaceVariant.Master: masterRaceGroup.isUnlocked = true; break;
		}
	}

	/// <summary>
	/// The player's place in the tier's ranking for influence races, counted from the end of the
	/// ladder as the map shows it; a won race of any other kind is first place.
	/// </summary>
	public int GetPositionInRace(RaceVariant variant)
	{
		if (variant == RaceVariant.Influence)
		{
			return influenceRaceGroup.MaxStep - influenceRaceGroup.CurrentStep + 1;
		}
		return 1;
	}
}
