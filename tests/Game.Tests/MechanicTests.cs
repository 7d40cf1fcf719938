using UnityEngine;
using Xunit;

// MechanicPane.BuyMechanic and MenuControl.ProceedWithRace need the whole Menu scene, so the test enters at the
// calls they make into the managers: PlayerData.TrySpendingPremium and SetMechanicRaces; then, for the next race,
// SpendMechanicRace and ProfileData.AddPowerBoost. The boost is seen in the game's own race simulation
// (CarParams.GetSimTime), which applies mechanic.helpPowerMultiplier while boosted races are left.
public class MechanicTests
{
	[Fact]
	public void BuyBoost_EnteringAtTrySpendingPremium_OneRaceSpentPerRace()
	{
		GameStart.Ensure();
		int before = PlayerData.MechanicRaces;
		MechanicHelpData help = GameData.instance.mechanic.helpDatas[1];
		PlayerData.AddPremium(help.premiumCost);
		int premium = PlayerData.PremiumCurrency;
		long boosts = ProfileData.TotalUsedBoosts;
		try
		{
			if (PlayerData.TrySpendingPremium(help.premiumCost)) PlayerData.SetMechanicRaces(help.raceCount);
			Assert.Equal(premium - help.premiumCost, PlayerData.PremiumCurrency);
			int boosted = new CarParams { id = "1" }.GetSimTime(true);

			if (PlayerData.MechanicRaces > 0) { PlayerData.SpendMechanicRace(); ProfileData.AddPowerBoost(); }
			Assert.Equal(boosts + 1, ProfileData.TotalUsedBoosts);

			Engine.RunSeconds(3f); // the save manager writes 2 s after a change
			Global.ForceReload(true);
			Assert.Equal(help.raceCount - 1, PlayerData.MechanicRaces);

			while (PlayerData.MechanicRaces > 0) PlayerData.SpendMechanicRace();
			Assert.True(new CarParams { id = "1" }.GetSimTime(true) > boosted);
		}
		finally { PlayerData.SetMechanicRaces(before); }
	}
}
