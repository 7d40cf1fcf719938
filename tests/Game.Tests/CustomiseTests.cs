using System.Linq;
using UnityEngine;
using Xunit;

// CustomizeDecalsWindow and PlateWindow need the whole Menu scene (showcase, cyclers, price buttons), so the test
// enters at the calls their handlers make into the managers: PlayerCar.SetColorId/SetDecalColorId (ChangeColor,
// ChangeDecalColor), PlayerData.TrySpendingResources then UnlockDecal/SetCurrentDecal or UnlockPartGroup/
// SetCurrentPartGroup (ConfirmBuy), PlayerData.TrySpendingPremium then CustomizeCarPane.GoBackFromPlate (BuyAction).
public class CustomiseTests
{
	[Fact]
	public void Customise_EnteringAtPlayerCar_KeptAfterReloadAndPricesSpent()
	{
		GameStart.Ensure();
		var cm = CarManager.Instance;
		CarData data = cm.GetCars(c => c.HasPartGroups(), false).First();
		if (!cm.IsCarOwned(data.id)) cm.BuyCar(data.id, true, 0, false);
		cm.CurrentPlayerCarId = data.id;
		PlayerCar car = cm.CurrentPlayerCar;

		car.SetColorId(data.colorIds[3]);
		car.SetDecalColorId(2);

		CarDecalData decal = data.decals.First(d => d.price.HasCashPrice());
		CarPartGroupData part = data.partGroups[1];
		PlayerData.AddCash(decal.price.Cash + part.price.Cash);
		PlayerData.AddPremium(GameData.instance.customPlateCost);
		int cash = PlayerData.Cash, premium = PlayerData.PremiumCurrency;
		if (PlayerData.TrySpendingResources(decal.price)) { car.UnlockDecal(decal.decalId); car.SetCurrentDecal(decal.decalId); }
		if (PlayerData.TrySpendingResources(part.price)) { car.UnlockPartGroup(part.id); car.SetCurrentPartGroup(part.id); }
		if (PlayerData.TrySpendingPremium(GameData.instance.customPlateCost)) car.SetCustomPlateText("ACE 1");
		Assert.Equal(cash - decal.price.Cash - part.price.Cash, PlayerData.Cash);
		Assert.Equal(premium - GameData.instance.customPlateCost, PlayerData.PremiumCurrency);
		Assert.Equal("ACE 1", car.customPlateText);

		Engine.RunSeconds(3f); // the save manager writes 2 s after a change
		Global.ForceReload(true);

		car = cm.GetPlayerCar(data.id);
		Assert.Equal(data.colorIds[3], car.currentColorId);
		Assert.Equal(2, car.currentDecalColorId);
		Assert.Equal(decal.decalId, car.GetCurrentDecalId());
		Assert.True(car.IsDecalOwned(decal.decalId));
		Assert.Equal(part.id, car.GetCurrentPartGroupId());
		Assert.True(car.IsPartGroupOwned(part.id));
		Assert.Equal(cash - decal.price.Cash - part.price.Cash, PlayerData.Cash);
	}
}
