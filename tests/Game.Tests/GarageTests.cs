using System.Linq;
using UnityEngine;
using Xunit;

// GaragePane's UseAction and SkipDeliveryAction need the whole Menu scene (showcase, info bar, stat display), so
// the test enters at the calls they make into the managers: CarManager.CurrentPlayerCar, then
// PlayerData.TrySpendingPremium and PlayerCar.SkipDelivery. The reload is the game's own Global.ForceReload.
public class GarageTests
{
	[Fact]
	public void UseAndSkipDelivery_EnteringAtCarManager_KeptAfterReload()
	{
		GameStart.Ensure();
		var cm = CarManager.Instance;
		foreach (string id in new[] { "1", "11" })
			if (!cm.IsCarOwned(id)) cm.BuyCar(id, true, 0, false);
		CarData d = cm.GetCars(c => c.deliveryTime > 0, true).First();
		cm.BuyCar(d.id, false);
		Assert.True(cm.GetPlayerCar(d.id).IsBeingDelivered);

		string other = cm.CurrentPlayerCarId == "1" ? "11" : "1";
		cm.CurrentPlayerCar = cm.GetPlayerCar(other);

		PlayerData.AddPremium(d.deliverySkipCost);
		int premium = PlayerData.PremiumCurrency;
		if (PlayerData.TrySpendingPremium(d.deliverySkipCost)) cm.GetPlayerCar(d.id).SkipDelivery();

		Engine.RunSeconds(3f); // the save manager writes 2 s after a change
		Global.ForceReload(true);

		Assert.Equal(other, cm.CurrentPlayerCarId);
		Assert.False(cm.GetPlayerCar(d.id).IsBeingDelivered);
		Assert.Equal(premium - d.deliverySkipCost, PlayerData.PremiumCurrency);
	}
}
