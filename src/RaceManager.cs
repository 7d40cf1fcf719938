using System;
using UnityEngine;

/// <summary>
/// Persistent singleton that owns the race tiers from GameData and the player's progress in them.
/// A finished race advances its group, opens the next tier once a tier's bosses are beaten, and
/// tells the tutorial, achievements and promotions; progress is saved through SaveManager.
/// </summary>
public class RaceManager : MonoBehaviour
{
	const string PrefsKey = "Races";
	/// <summary>
	/// Sections: totals, last demo tier, then one per tier. In a tier, the mechanic flag comes
	/// first and then each group as its unlock flag digit followed by its own save string.
	/// </summary>
	const char SectionSeparator = '|';
	const char SaveSeparator = ';';

	private static RaceManager instance;
	public static RaceManager Instance
	{
		get
		{
			if (instance == null)
				Create();
			return instance;
		}
	}

	public static void Create()
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<RaceManager>(PersistentAnchor.Get());
			// Init reads GameData and the saves, so both must be ready before the first access.
			instance.Init();
		}
	}

	public RaceTier[] tiers;
	public bool debugUnlockRaces = false;

	/// <summary>
	/// Highest tier whose new-tier demo the map has played; tier 1 needs none.
	/// </summary>
	private int lastDemoTier = 1;
	private string lastBossAnalyticsId;

	public int TotalRacesCompleted { get; private set; }
	public int TotalStreetRacesCompleted { get; private set; }
	public int TotalModifiedRacesCompleted { get; private set; }

	void Init()
	{
		tiers = GameData.instance.raceTiers;
		Load();
		// Daily races all live in the first tier; nothing else hands them to DailyManager.
		DailyManager.Instance.Setup(GetDailyRaceGroup(0).races);
	}

	#region Tiers
	public RaceTier[] GetTierDatas()
	{
		return tiers;
	}

	/// <summary>
	/// 1-based.
	/// </summary>
	public RaceTier GetTierData(int tier)
	{
		return tiers[tier - 1];
	}

	/// <summary>
	/// 0-based.
	/// </summary>
	public BossRaceGroup GetBossGroup(int index)
	{
		return tiers[index].bossRaceGroup;
	}

	/// <summary>
	/// 0-based.
	/// </summary>
	public DailyRaceGroup GetDailyRaceGroup(int index)
	{
		return tiers[index].dailyRaceGroup;
	}

	/// <summary>
	/// 1 plus the number of tiers, from the first, whose boss group is completed; one past the last
	/// tier once every boss is beaten.
	/// </summary>
	public int UnlockedTier
	{
		get
		{
			int tier = 1;
			while (tier <= tiers.Length && tiers[tier - 1].bossRaceGroup.IsCompleted())
			{
				tier++;
			}
			return tier;
		}
	}

	public int ClampedUnlockedTier
	{
		get { return Mathf.Min(UnlockedTier, tiers.Length); }
	}

	public bool IsModifiedUnlocked()
	{
		return UnlockedTier >= 2;
	}

	public bool IsLimitedUnlocked()
	{
		return UnlockedTier >= 3;
	}

	/// <summary>
	/// Bands the time by which the player's car beats the race time (raceTime - playerTime) with
	/// the tier's thresholds: above easyTime is Easy, above challengingTime Challenging, above
	/// hardTime Difficult, anything else Impossible.
	/// </summary>
	public RaceDifficulty CalcRelativeDifficultyByTime(int tier, int raceTime, int playerTime)
	{
		DifficultyThresholdGroup thresholds = GameData.instance.difficultyThresholds[tier - 1];
		int timeDiff = raceTime - playerTime;

		if (timeDiff > thresholds.easyTime)
			return RaceDifficulty.Easy;
		if (timeDiff > thresholds.challengingTime)
			return RaceDifficulty.Challenging;
		if (timeDiff > thresholds.hardTime)
			return RaceDifficulty.Difficult;
		return RaceDifficulty.Impossible;
	}
	#endregion

	#region Demos
	/// <summary>
	/// The lowest unlocked tier whose demo roll the map still owes, or null.
	/// </summary>
	public int? GetLowestPendingDemoTier()
	{
		return lastDemoTier < ClampedUnlockedTier ? lastDemoTier + 1 : (int?)null;
	}

	public void ShownDemoForTier(int tier)
	{
		lastDemoTier = Mathf.Max(lastDemoTier, tier);
		Save();
	}
	#endregion

	#region Results
	/// <summary>
	/// Called once per finished race before the results show, so they see the new progress. A win
	/// moves the race's group on; a tutorial race only moves the tutorial on.
	/// </summary>
	public void RaceFinished(RaceData raceData, bool won, bool saveProgress)
	{
		TutorialManager tutorial = TutorialManager.Instance;
		AchievementManager achievements = AchievementManager.Instance;

		if (raceData.Variant == RaceVariant.Tutorial)
		{
			tutorial.TutorialEventCompleted(raceData.GetOpponent() == null ? TutorialEvent.SoloRaceFinished
				: won ? TutorialEvent.FirstRaceFinishedWin : TutorialEvent.FirstRaceFinishedLoss);
			return;
		}

		RaceTier tier = GetTierData(raceData.Tier);
		switch (raceData.Variant)
		{
			case RaceVariant.Zone:
				TotalStreetRacesCompleted++;
				tutorial.TutorialEventCompleted(won ? TutorialEvent.ZoneRaceWon : TutorialEvent.ZoneRaceLost);
				break;
			case RaceVariant.Boss:
				BossRaced(tier.bossRaceGroup);
				if (won && tier.bossRaceGroup.Advance() && tier.bossRaceGroup.IsCompleted())
				{
					achievements.BossBattleCompleted(tier.Tier);
					// Given the newly opened tier, the promotion manager keeps tier - 1, the beaten
					// tier that the boss car pane shows.
					PromotionManager.Instance.MarkTierFinished(tier.Tier + 1);
				}
				tutorial.TutorialEventCompleted(won ? TutorialEvent.BossRaceWon : TutorialEvent.BossRaceLost);
				break;
			case RaceVariant.Influence:
				if (won && tier.influenceRaceGroup.Advance() && tier.influenceRaceGroup.IsCompleted())
				{
					achievements.InfluenceRaceCompleted(tier.Tier);
				}
				tutorial.TutorialEventCompleted(won ? TutorialEvent.InfluenceRaceWon : TutorialEvent.InfluenceRaceLost);
				break;
			case RaceVariant.Modified:
				TotalModifiedRacesCompleted++;
				if (won && tier.modifiedGroup.Advance() && Array.TrueForAll(tiers, t => t.modifiedGroup.IsCompleted()))
				{
					achievements.AllModifiedRacesWon();
				}
				break;
			case RaceVariant.Limited:
				if (won)
				{
					tier.limitedRaceGroup.Advance();
				}
				break;
			case RaceVariant.Master:
				if (won && tier.masterRaceGroup.Advance() && Array.TrueForAll(tiers, t => t.masterRaceGroup.IsCompleted()))
				{
					achievements.AllMasterRacesWon();
				}
				break;
			case RaceVariant.Daily:
				// The loss was recorded when the race started, so only a win is reported.
				if (won)
				{
					tier.dailyRaceGroup.RaceFinished(true);
					if (DailyManager.Instance.AreAllWon())
					{
						achievements.AllDailyRacesWon();
					}
				}
				tutorial.TutorialEventCompleted(TutorialEvent.DailyRaceFinished);
				break;
		}

		TotalRacesCompleted++;
		if (!won)
		{
			tutorial.TutorialEventCompleted(TutorialEvent.LostARace);
		}
		tutorial.TutorialEventCompleted(TutorialEvent.FinishedRaceAfterRanking);

		if (tier.bossRaceGroup.IsCompleted() && tier.influenceRaceGroup.IsCompleted()
			&& tier.modifiedGroup.IsCompleted() && tier.limitedRaceGroup.IsCompleted())
		{
			achievements.AllRacesCompleted(tier.Tier);
		}

		if (saveProgress)
		{
			Save();
		}
	}

	/// <summary>
	/// A forfeited race moves nothing on; a boss race still counts as raced.
	/// </summary>
	public void RaceForfeited(RaceData raceData)
	{
		if (raceData.Variant == RaceVariant.Boss)
		{
			BossRaced(GetTierData(raceData.Tier).bossRaceGroup);
		}
	}

	private void BossRaced(BossRaceGroup group)
	{
		lastBossAnalyticsId = GetBossAnalyticsId(group);
		PromotionManager.Instance.FirstBossRaced();
	}

	/// <summary>
	/// The boss race raced last, or the current one of the highest unlocked tier when none has
	/// been raced since the start, as "boss_tier_boss_step" with 1-based numbers.
	/// </summary>
	public string GetLastBossAnalyticsId()
	{
		return lastBossAnalyticsId ?? GetBossAnalyticsId(GetTierData(ClampedUnlockedTier).bossRaceGroup);
	}

	private static string GetBossAnalyticsId(BossRaceGroup group)
	{
		return "boss_" + group.Tier + "_" + (group.CurrentBoss + 1) + "_" + (group.GetCurrentBossCompletion().currentStep + 1);
	}
	#endregion

	#region Saving
	public void Save()
	{
		string[] sections = new string[tiers.Length + 2];
		sections[0] = TotalRacesCompleted + SaveSeparator.ToString() + TotalStreetRacesCompleted
			+ SaveSeparator + TotalModifiedRacesCompleted;
		sections[1] = lastDemoTier.ToString();
		for (int i = 0; i < tiers.Length; i++)
		{
			RaceTier tier = tiers[i];
			sections[i + 2] = string.Join(SaveSeparator.ToString(), new string[]
			{
				tier.mechanicUnlocked ? "1" : "0",
				GetGroupSave(tier.bossRaceGroup),
				GetGroupSave(tier.zoneRaceGroup),
				GetGroupSave(tier.influenceRaceGroup),
				GetGroupSave(tier.dailyRaceGroup),
				GetGroupSave(tier.modifiedGroup),
				GetGroupSave(tier.limitedRaceGroup),
				GetGroupSave(tier.masterRaceGroup)
			});
		}
		SaveManager.Instance.SetString(PrefsKey, string.Join(SectionSeparator.ToString(), sections));
	}

	/// <summary>
	/// Without a save (a new game, or a save without races loaded over this one) every group
	/// starts from its first race; the unlock flags stay for the tutorial to set. Tiers missing
	/// from the save keep theirs.
	/// </summary>
	public void Load()
	{
		string save = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(save))
		{
			TotalRacesCompleted = TotalStreetRacesCompleted = TotalModifiedRacesCompleted = 0;
			lastDemoTier = 1;
			foreach (RaceTier tier in tiers)
			{
				tier.bossRaceGroup.CurrentTotalStep = tier.influenceRaceGroup.CurrentStep = tier.modifiedGroup.CurrentStep
					= tier.limitedRaceGroup.CurrentStep = tier.masterRaceGroup.CurrentStep = 0;
				tier.zoneRaceGroup.SetRank(ZoneRaceData.Rank.Rookie);
			}
			return;
		}

		string[] sections = save.Split(SectionSeparator);
		string[] totals = sections[0].Split(SaveSeparator);
		TotalRacesCompleted = int.Parse(totals[0]);
		TotalStreetRacesCompleted = int.Parse(totals[1]);
		TotalModifiedRacesCompleted = int.Parse(totals[2]);
		lastDemoTier = int.Parse(sections[1]);

		for (int i = 0; i < tiers.Length && i + 2 < sections.Length; i++)
		{
			RaceTier tier = tiers[i];
			string[] groups = sections[i + 2].Split(SaveSeparator);
			tier.mechanicUnlocked = groups[0] == "1";
			LoadGroup(tier.bossRaceGroup, groups[1]);
			LoadGroup(tier.zoneRaceGroup, groups[2]);
			LoadGroup(tier.influenceRaceGroup, groups[3]);
			LoadGroup(tier.dailyRaceGroup, groups[4]);
			LoadGroup(tier.modifiedGroup, groups[5]);
			LoadGroup(tier.limitedRaceGroup, groups[6]);
			LoadGroup(tier.masterRaceGroup, groups[7]);
		}
	}

	private static string GetGroupSave<T>(RaceGroup<T> group) where T : RaceData, new()
	{
		return (group.isUnlocked ? "1" : "0") + group.GetSaveString();
	}

	private static void LoadGroup<T>(RaceGroup<T> group, string saved) where T : RaceData, new()
	{
		group.isUnlocked = saved[0] == '1';
		group.LoadFromString(saved.Substring(1));
	}
	#endregion
}
