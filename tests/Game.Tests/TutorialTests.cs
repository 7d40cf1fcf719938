using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// What MenuControl.PaneShown does once a pane has shown: raise its pane-loaded event.
	internal static void PaneShown(PaneType type)
	{
		var e = (Action<PaneType>)typeof(MenuControl).GetField("PaneLoadedEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		e(type);
	}

	// A fresh save through the game's overwrite path (MainPane.OverwriteCurrentSave, with an empty save);
	// returns the save in force before, for Restore.
	// The tutorial is left on a pane that opens no popup (their prefabs are missing).
	internal static string FreshSave()
	{
		PaneShown(PaneType.Options);
		SaveManager.Instance.ForceSave();
		string before = DistributedPrefs.GetString("Main", "");
		SaveManager.Instance.ForceLoadFromString("{}");
		Global.ForceReload(false);
		return before;
	}

	internal static void Restore(string save)
	{
		SaveManager.Instance.ForceLoadFromString(save);
		Global.ForceReload(false);
	}

	static TutorialRaceData FirstRace(bool withOpponent)
	{
		return new TutorialRaceData { Tier = 4, opponent = withOpponent ? new Opponent() : null };
	}

	// Popups come from prefabs the project lacks, so the steps that advance from a popup's button
	// (Start -> SoloRace, BuyCar -> BuyCarReceivedMoney) are not driven; the game's events are.
	[Fact]
	public void FreshSaveRunsThroughNameFirstRacesCarBuyAndZoneRace_EnteringAtRaceManagerAndPaneEvents()
	{
		GameStart.Ensure();
		int exceptions = Engine.Exceptions.Count;
		string before = FreshSave();
		try
		{
			var tut = TutorialManager.Instance;
			var tier1 = RaceManager.Instance.GetTierData(1);
			Assert.Equal(TutorialStep.ChooseName, tut.Step);
			Assert.False(tier1.zoneRaceGroup.isUnlocked);

			// InitialNameWindow's skip button
			var window = ProfileTests.NameWindow();
			window.Invoke("SkipAction", 0f);
			GameStart.Run(0.1f);
			UnityEngine.Object.Destroy(window.gameObject);
			Assert.Equal(TutorialStep.Start, tut.Step);
			Assert.Equal("PLAYER", PlayerData.Name);

			// the two tutorial races end (MenuControl.StartFromRaceResults -> RaceManager.RaceFinished)
			RaceManager.Instance.RaceFinished(FirstRace(false), true, true);
			Assert.Equal(TutorialStep.InitialOpponentRace, tut.Step);
			RaceManager.Instance.RaceFinished(FirstRace(true), false, true);
			Assert.Equal(TutorialStep.InitialOpponentRaceLost, tut.Step);
			RaceManager.Instance.RaceFinished(FirstRace(true), true, true);
			Assert.Equal(TutorialStep.BuyCar, tut.Step);
			Assert.True(tut.ShouldBuyCar());

			// in the car shop only the buying actions may be pressed
			PaneShown(PaneType.CarShop);
			Assert.False(tut.IsActionRestricted("buy_car"));
			Assert.True(tut.IsActionRestricted("escape"));

			// DealerPane.FinalizePurchase raises CarBought
			tut.TutorialEventCompleted(TutorialEvent.CarBought);
			Assert.Equal(TutorialStep.ZoneRace, tut.Step);
			Assert.Equal(CustomizeTutorialStep.Started, tut.CustomizeStep);
			Assert.False(tut.IsActionRestricted("escape"));

			PaneShown(PaneType.Main);
			Assert.True(tier1.zoneRaceGroup.isUnlocked);
			Assert.False(tier1.bossRaceGroup.isUnlocked);

			// a lost zone race: the upgrade tutorial starts too
			RaceManager.Instance.RaceFinished(tier1.zoneRaceGroup.GetCurrentRace(), false, true);
			Assert.Equal(TutorialStep.ZoneRaceLost, tut.Step);
			Assert.Equal(UpgradeTutorialStep.Started, tut.UpgradeStep);

			// CustomizeDecalsWindow raises the colour change
			tut.TutorialEventCompleted(TutorialEvent.CustomizeColorChanged);

			GameStart.Run(3f);
			Global.ForceReload(true);
			Assert.Equal(TutorialStep.ZoneRaceLost, tut.Step);
			Assert.Equal(UpgradeTutorialStep.Started, tut.UpgradeStep);
			Assert.Equal(CustomizeTutorialStep.ChangedColor, tut.CustomizeStep);
			Assert.False(RaceManager.Instance.GetTierData(1).bossRaceGroup.isUnlocked);
			Assert.Equal(exceptions, Engine.Exceptions.Count);
		}
		finally
		{
			PaneShown(PaneType.Options);
			Restore(before);
		}
	}
}
