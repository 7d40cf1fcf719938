using UnityEngine;
using Xunit;

/// <summary>
/// Race progress. The results handler (MenuControl.StartFromRaceResults) needs the whole
/// Menu scene, so the tests enter at its first call into the managers, RaceManager.RaceFinished.
/// </summary>
public class RaceProgressTests
{
	static void Win(RaceData race, bool won = true)
	{
		RaceManager.Instance.RaceFinished(race, won, true);
	}

	[Fact]
	public void RaceFinished_RunOfWinsMovesLadderAndOpensTier2_KeptAfterReload()
	{
		GameStart.Ensure();
		RaceManager rm = RaceManager.Instance;
		PromotionManager promos = PromotionManager.Instance;
		rm.Save(); promos.Save();
		string saved = SaveManager.Instance.GetString("Races"), savedPromos = SaveManager.Instance.GetString("Promos");
		int? pendingBossCar = promos.PendingBossCarTier;
		int errors = Engine.Exceptions.Count;
		try
		{
			RaceTier t1 = rm.GetTierData(1);
			InfluenceRaceGroup ladder = t1.influenceRaceGroup;
			BossRaceGroup boss = t1.bossRaceGroup;
			// A fresh start of tier 1 (as the game's debug tools set it).
			ladder.CurrentStep = 0;
			boss.CurrentTotalStep = 0;
			Assert.Equal(1, rm.UnlockedTier);
			Assert.False(rm.IsModifiedUnlocked());
			Assert.Null(rm.GetLowestPendingDemoTier());

			// The ladder: a loss keeps the place, each win climbs one place (the map and ranking count from the end).
			Win(ladder.GetCurrentRace(), false);
			Assert.Equal(0, ladder.CurrentStep);
			for (int i = 0; i < 3; i++) Win(ladder.GetCurrentRace());
			Assert.Equal(3, ladder.CurrentStep);
			Assert.Equal(ladder.MaxStep - 2, t1.GetPositionInRace(RaceVariant.Influence));
			Assert.Same(ladder.races[3], ladder.GetCurrentRace());

			// The zone rank the player picks.
			t1.zoneRaceGroup.SetRank(ZoneRaceData.Rank.Pro);

			// Beating every boss of tier 1 opens tier 2 and the modified races, and owes the tier-2 map demo.
			while (!boss.IsCompleted())
			{
				Assert.Equal(1, rm.UnlockedTier);
				Win(boss.GetCurrentRace());
			}
			Assert.Equal(2, rm.UnlockedTier);
			Assert.True(rm.IsModifiedUnlocked());
			Assert.False(rm.IsLimitedUnlocked());
			Assert.False(boss.CanRace());
			Assert.Equal(2, rm.GetLowestPendingDemoTier());

			// Reload from the saved game, as a new start would: the saver flushes after its delay.
			GameStart.Run(3f);
			ladder.CurrentStep = 0;
			boss.CurrentTotalStep = 0;
			t1.zoneRaceGroup.SetRank(ZoneRaceData.Rank.Rookie);
			Global.ForceReload(true);

			Assert.Equal(3, ladder.CurrentStep);
			Assert.True(boss.IsCompleted());
			Assert.Equal(2, rm.UnlockedTier);
			Assert.Equal(ZoneRaceData.Rank.Pro, t1.zoneRaceGroup.Rank);
			Assert.Equal(2, rm.GetLowestPendingDemoTier());
			// The map's slow roll to tier 2 pays the demo off.
			rm.ShownDemoForTier(2);
			Assert.Null(rm.GetLowestPendingDemoTier());
			Assert.Equal(errors, Engine.Exceptions.Count);
		}
		finally
		{
			SaveManager.Instance.SetString("Races", saved);
			rm.Load();
			SaveManager.Instance.SetString("Promos", savedPromos);
			promos.Load();
			if (pendingBossCar == null) promos.MarkBossCarShown();
		}
	}

	// MainPane.OverwriteCurrentSave needs the Menu scene; the test enters at its calls into the managers.
	[Fact]
	public void ForceReload_OverASaveWithoutRaces_StartsTheTiersAfresh()
	{
		GameStart.Ensure();
		SaveManager.Instance.ForceSave();
		string before = DistributedPrefs.GetString("Main", "");
		RaceTier t1 = RaceManager.Instance.GetTierData(1);
		try
		{
			Win(t1.influenceRaceGroup.GetCurrentRace());
			Assert.NotEqual(0, t1.influenceRaceGroup.CurrentStep);
			// The other device's save: a player who has not finished a race yet.
			SaveManager.Instance.ForceLoadFromString("{}");
			Global.ForceReload(false);
			Assert.Equal(0, t1.influenceRaceGroup.CurrentStep);
			Assert.Equal(0, RaceManager.Instance.TotalRacesCompleted);
		}
		finally
		{
			SaveManager.Instance.ForceLoadFromString(before);
			Global.ForceReload(false);
		}
	}
}
