using System.Threading;
using UnityEngine;
using Xunit;

// UpgradePane's BuyWith*Confirmed and QuickUpgradesWindow need the whole Menu scene (stat display, delivery window,
// part model), so the test enters at the calls they make into the managers: PlayerData.TrySpendingCash/Premium,
// PlayerCar.SetOwnedUpgradeStage and CarManager.RefreshPendingDeliveries; the quick window's Show, ItemClicked and Hide.
public class UpgradeTests
{
	[Fact]
	public void BuyStages_EnteringAtTrySpending_FittedAtOnceOrAfterDelivery()
	{
		GameStart.Ensure();
		int errors = Engine.Exceptions.Count;
		var cm = CarManager.Instance;
		if (!cm.IsCarOwned("1")) cm.BuyCar("1", true, 0, false);
		cm.CurrentPlayerCarId = "1";
		PlayerCar car = cm.CurrentPlayerCar;
		CarData data = car.Data;
		const UpgradeType type = UpgradeType.Engine;

		// Premium: each stage is fitted at once.
		for (int stage = car.GetMaxOwnedStage(type) + 1; stage <= 3; stage++)
		{
			int price = data.GetUpgrade(type, stage).price.PremiumCurrency;
			PlayerData.AddPremium(price);
			int premium = PlayerData.PremiumCurrency;
			if (PlayerData.TrySpendingPremium(price)) car.SetOwnedUpgradeStage(type, stage, true);
			Assert.Equal(stage, car.GetUsedUpgradeStage(type));
			Assert.Equal(premium - price, PlayerData.PremiumCurrency);
		}

		// Cash: stage 4 has a delivery time. The game times it on the system clock (DateTime.Now), which the
		// stand-in does not drive, so its 300 s are shortened to 2 s here and the test waits them out.
		Upgrade up = data.GetUpgrade(type, 4);
		int delay = up.deliveryDelay;
		up.deliveryDelay = 2;
		try
		{
			int rating = car.GetRating(), power = car.GetCurrentStats().power;
			PlayerData.AddCash(up.price.Cash);
			int cash = PlayerData.Cash;
			if (PlayerData.TrySpendingCash(up.price.Cash)) car.SetOwnedUpgradeStage(type, 4, false);
			cm.RefreshPendingDeliveries();
			Assert.Equal(cash - up.price.Cash, PlayerData.Cash);
			Assert.Equal(3, car.GetUsedUpgradeStage(type));
			Assert.True(car.IsUpgradeBeingDelivered(type));

			for (int i = 0; i < 5 && car.GetUsedUpgradeStage(type) != 4; i++)
			{
				Thread.Sleep(1000);
				Engine.RunSeconds(1f);
			}
			Assert.Equal(4, car.GetUsedUpgradeStage(type));
			Assert.Equal(rating + up.rankModifier - data.GetUpgrade(type, 3).rankModifier, car.GetRating());
			Assert.Equal(power + up.statChange.power, car.GetCurrentStats().power);

			// Quick upgrades: a lower stage tried before a race, the fitted ones back on hide.
			cm.suppressAutomaticFitting = true;
			cm.RecordPreRaceUpgrades();
			cm.CurrentPlayerCar.SetUsedUpgradeStage(type, 0);
			Assert.Equal(rating - data.GetUpgrade(type, 3).rankModifier, car.GetRating());
			cm.suppressAutomaticFitting = false;
			cm.RestorePreRaceUpgrades();
			Assert.Equal(4, car.GetUsedUpgradeStage(type));
		}
		finally { up.deliveryDelay = delay; }
		Assert.Equal(errors, Engine.Exceptions.Count);
	}
}
