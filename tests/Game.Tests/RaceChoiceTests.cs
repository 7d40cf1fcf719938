using Menu.PlayerInfo;
using UnityEngine;
using Xunit;

/// <summary>
/// Choosing a race on the map. The map's race button ends in MenuControl.GoRace; the test does the
/// Menu scene's part for the fields GoRace and its callees touch (the menu audio's race sound, the info bar's fuel
/// display, the popups). Refused for want of fuel, GoRace opens the mechanic pane, which needs the pane stack that
/// MenuControl.Start builds from the whole Menu scene: that case enters at GoRace's fuel check.
/// </summary>
public class RaceChoiceTests
{
	static void SetFuel(int fuel)
	{
		PlayerData.RefillFuel();
		PlayerData.TrySpendingFuel(PlayerData.MaxFuel - fuel);
	}

	static GameObject Inactive(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void GoRace_RefusesAWrongCarAndLoadsAnAllowedRaceSpendingItsFuel_RefusalForFuelEnteredAtTheFuelCheck()
	{
		GameStart.Ensure();
		// The player's car: the starter car (tier 1), which the first street race of tier 1 is made for.
		string current = CarManager.Instance.CurrentPlayerCarId;
		if (!CarManager.Instance.IsCarOwned("1")) CarManager.Instance.BuyCar("1", true);
		CarManager.Instance.CurrentPlayerCarId = "1";
		int fuel = PlayerData.Fuel;
		bool suppressed = MenuControl.InputSuppressed;
		Race before = Race.current;
		var menu = Inactive("MenuControl").AddComponent<MenuControl>();
		var audio = Inactive("MenuAudio").AddComponent<MenuAudio>();
		var bar = Inactive("InfoBar").AddComponent<InfoBar>();
		MenuAudio oldAudio = MenuAudio.instance;
		InfoBar oldBar = InfoBar.instance;
		MenuAudio.instance = audio;
		InfoBar.instance = bar;
		var lector = Resources.Load<LectorScript>("RaceStartLector");
		lector.source = lector.gameObject.AddComponent<AudioSource>();
		audio.raceSource = lector.gameObject;
		audio.raceStartClip = new AudioClip();
		audio.gratifSource = new GameObject("gratif").AddComponent<ImprovedAudioSource>();
		bar.fuelDisplay = bar.gameObject.AddComponent<FuelDisplay>();
		PopupPrefabs.Supply();
		try
		{
			var race = RaceManager.Instance.GetTierData(1).zoneRaceGroup.races[0];

			// Too little fuel: GoRace's first check refuses the race.
			SetFuel(race.fuelCost - 1);
			Assert.False(PlayerData.CanSpendFuel(race.fuelCost));

			// A car of another tier, and a car other than the one a limited race requires: the invalid-car popup, nothing spent.
			SetFuel(PlayerData.MaxFuel);
			var other = RaceManager.Instance.GetTierData(2);
			foreach (var wrong in new RaceData[] { other.zoneRaceGroup.races[0], other.limitedRaceGroup.races[0] })
			{
				PopupManager.ClearAll();
				Engine.RunFrames(1);
				menu.GoRace(wrong);
				Assert.Equal("popup_car_invalid_label", Object.FindObjectOfType<Popup>().labelDisplay.id);
				Assert.Equal(PlayerData.MaxFuel, PlayerData.Fuel);
				Assert.Same(before, Race.current);
			}

			// An allowed race: its fuel is spent, the race is set with the player's car and the race scene loads.
			menu.GoRace(race);
			Assert.Equal(PlayerData.MaxFuel - race.fuelCost, PlayerData.Fuel);
			Assert.Same(race, Race.current.raceData);
			Assert.Equal("1", Race.current.playerCarParams.id);
			GameStart.Run(2f);
			Assert.Equal("Game_ChinaTown", Application.loadedLevelName);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			PopupPrefabs.Remove();
			if (RaceLoader.instance) Object.Destroy(RaceLoader.instance.gameObject);
			Application.LoadLevel("Menu");
			Engine.RunFrames(1);
			MenuControl.InputSuppressed = suppressed;
			MenuAudio.instance = oldAudio;
			InfoBar.instance = oldBar;
			Race.current = before;
			CarManager.Instance.CurrentPlayerCarId = current;
			SetFuel(fuel);
			foreach (Component c in new Component[] { menu, audio, bar, audio.gratifSource }) if (c) Object.Destroy(c.gameObject);
			GameStart.Run(0.1f);
		}
	}
}
