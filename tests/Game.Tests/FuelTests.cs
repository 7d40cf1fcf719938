using System;
using System.Reflection;
using Unibill;
using UnityEngine;
using Xunit;

public class FuelTests
{
	static readonly FieldInfo timerStart = typeof(FreeFuelTimer).GetField("timerStart", BindingFlags.NonPublic | BindingFlags.Instance);

	// The timer schedules itself on the stand-in's clock (Invoke) but counts the refills from the wall clock,
	// which the stand-in's frames barely move: each frame the wall clock is moved on by the same step.
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Engine.frameStep)
		{
			var timer = FreeFuelTimer.Instance;
			timerStart.SetValue(timer, ((DateTime)timerStart.GetValue(timer)).AddSeconds(-Engine.frameStep));
			Engine.Frame(Engine.frameStep);
		}
	}

	static void SetFuel(int fuel)
	{
		PlayerData.RefillFuel();
		PlayerData.TrySpendingFuel(PlayerData.MaxFuel - fuel);
	}

	[Fact]
	public void RacesSpendFuelAndTheFreeFuelTimerRefillsItOnTheClock()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		int before = PlayerData.Fuel;
		PlayerData.RefillFuel();
		Assert.False(FreeFuelTimer.Instance.IsRunning);

		// One fuel a race (the call MenuControl.ProceedWithRace makes) down to 1: the timer starts.
		while (PlayerData.Fuel > 1) Assert.True(PlayerData.TrySpendingFuel(1));
		Assert.False(PlayerData.TrySpendingFuel(2));
		Assert.True(FreeFuelTimer.Instance.IsRunning);

		// Below 2 fuel one comes every 5 minutes, then every fuelRefillSeconds (360).
		Run(290);
		Assert.Equal(1, PlayerData.Fuel);
		Run(10);
		Assert.Equal(2, PlayerData.Fuel);
		Run(300);
		Assert.Equal(2, PlayerData.Fuel);
		Run(60);
		Assert.Equal(3, PlayerData.Fuel);
		Assert.Equal(errors, Engine.Exceptions.Count);

		SetFuel(before);
	}

	[Fact]
	public void FullRefillAndTheTankAndUnlimitedFuelAwards_FromTheHandlersManagerCalls()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		SaveManager.Instance.ForceSave();
		string save = DistributedPrefs.GetString("Main", string.Empty);
		int before = PlayerData.Fuel;
		SetFuel(3);

		// MechanicPane.FullRefillAction: premium for a full tank, nothing without it.
		int cost = GameData.instance.mechanic.fullRefillCost;
		PlayerData.TrySpendingPremium(PlayerData.PremiumCurrency);
		Assert.False(PlayerData.TrySpendingPremium(cost));
		Assert.Equal(3, PlayerData.Fuel);
		PlayerData.AddPremium(cost);
		Assert.True(PlayerData.TrySpendingPremium(cost));
		PlayerData.RefillFuel();
		Assert.True(PlayerData.IsFuelFull());
		Assert.False(FreeFuelTimer.Instance.IsRunning);

		// The shop awards: the tank holds 15 and starts full; unlimited fuel is never spent.
		PopupPrefabs.Supply();
		Unibiller.TestMarkBought("ext_fuel");
		Assert.Equal(15, PlayerData.MaxFuel);
		Assert.Equal(15, PlayerData.Fuel);
		Assert.True(PlayerData.TrySpendingFuel(1));
		Assert.Equal(14, PlayerData.Fuel);
		Unibiller.TestMarkBought("unlimited_fuel");
		Assert.True(PlayerData.TrySpendingFuel(1));
		Assert.Equal(15, PlayerData.Fuel);
		Assert.False(FreeFuelTimer.Instance.IsRunning);
		Assert.Equal(errors, Engine.Exceptions.Count);

		PopupPrefabs.Remove();
		SaveManager.Instance.ForceLoadFromString(save);
		Global.ForceReload();
		SetFuel(before);
	}
}
