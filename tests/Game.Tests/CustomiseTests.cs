using System.Linq;
using UnityEngine;
using Xunit;

// The paint and decals window as the customise pane shows it (LoadCurrentPlayerCar), then its buttons: a colour
// swatch (ChangeColor), a decal (ChangeDecal), the part-group cycler's next arrow, the cash price button
// (BuyWithCashAction) and the popup's buy button (ConfirmBuy); the plate window's BuyAction. The scene's part is the
// window's cyclers, price buttons, list and labels, the menu's showcase and tutorial hints, the blur camera, the
// plate window on its pane. No button reaches ChangeDecalColor, so the decal colour enters at PlayerCar.SetDecalColorId.
public class CustomiseTests
{
	[Fact]
	public void Customise_WindowAndPlateButtons_KeptAfterReloadAndPricesSpent()
	{
		GameStart.Ensure();
		var cm = CarManager.Instance;
		CarData data = cm.GetCars(c => c.HasPartGroups(), false).First();
		CarData plain = cm.GetCars(c => !c.HasPartGroups() && c.decals.Any(d => d.price.HasCashPrice()), false).First();
		foreach (CarData d in new[] { plain, data }) if (!cm.IsCarOwned(d.id)) cm.BuyCar(d.id, true, 0, false);
		var cam = PaneScene.BlurCamera();
		var oldMenu = MenuControl.instance;
		var oldHints = MenuTutorialItems.instance;
		MenuControl.instance = PaneScene.Inactive<MenuControl>();
		MenuControl.instance.mainShowcase = PaneScene.Inactive<CarShowcase>();
		var hints = MenuTutorialItems.instance = PaneScene.Inactive<MenuTutorialItems>();
		hints.customizeBuy = hints.customizeLeave = hints.customizeColor = hints.customizeDecal = new GameObject("hint");
		var w = PaneScene.Part<CustomizeDecalsWindow>(null);
		w.colorPicker = PaneScene.Cycler(w, 9);
		w.decalCycler = PaneScene.Cycler(w, plain.decals.Length);
		w.partGroupCycler = PaneScene.Cycler(w, 0);
		w.priceButtons = PaneScene.Part<PriceButtonGroup>(w);
		w.priceButtons.cashButton = PaneScene.PriceButton(w);
		w.priceButtons.premiumButton = PaneScene.PriceButton(w);
		w.decalCompactList = PaneScene.Part<CompactList>(w);
		w.decalCompactList.itemPrefab = PaneScene.Inactive<CompactListItem>();
		w.button = PaneScene.Part<ToggleMenuButton>(w);
		w.bonusDisplay = PaneScene.Part<DecalBonusDisplay>(w);
		w.bonusDisplay.bonusDisplay = w.companyName = PaneScene.Text(w);
		var plate = PaneScene.Part<PlateWindow>(null);
		plate.control = PaneScene.Part<CustomizeCarPane>(null);
		plate.control.decalsBar = new GameObject("decals");
		w.Init();
		PopupPrefabs.Supply();
		try
		{
			int i = System.Array.FindIndex(plain.decals, d => d.price.HasCashPrice());
			CarDecalData decal = plain.decals[i];
			cm.CurrentPlayerCarId = data.id;
			PlayerCar car = cm.CurrentPlayerCar;
			w.LoadCurrentPlayerCar();
			w.colorPicker.logos[3].GetComponent<OptionButton>().OnTouchDown();
			car.SetDecalColorId(2);
			int next = (System.Array.FindIndex(data.partGroups, g => g.id == car.GetCurrentPartGroupId()) + 1) % data.partGroups.Length;
			CarPartGroupData part = data.partGroups[next];
			w.partGroupCycler.Invoke("NextButtonPressed", 0f);
			Engine.RunFrames(1);
			Assert.False(car.IsPartGroupOwned(part.id));

			PlayerData.AddCash(decal.price.Cash + part.price.Cash);
			PlayerData.AddPremium(GameData.instance.customPlateCost);
			int cash = PlayerData.Cash, premium = PlayerData.PremiumCurrency;
			w.Invoke("BuyWithCashAction", 0f);
			PaneScene.ConfirmPopup();
			cm.CurrentPlayerCarId = plain.id;
			w.LoadCurrentPlayerCar();
			w.decalCycler.logos[i].GetComponent<OptionButton>().OnTouchDown();
			w.Invoke("BuyWithCashAction", 0f);
			PaneScene.ConfirmPopup();
			cm.CurrentPlayerCarId = data.id;
			plate.plateText = "ACE 1";
			plate.Invoke("BuyAction", 0f);
			Engine.RunFrames(1);
			Assert.Equal(cash - decal.price.Cash - part.price.Cash, PlayerData.Cash);
			Assert.Equal(premium - GameData.instance.customPlateCost, PlayerData.PremiumCurrency);
			Assert.Equal("ACE 1", car.customPlateText);
			Assert.Empty(Engine.Exceptions);

			Engine.RunSeconds(3f); // the save manager writes 2 s after a change
			Global.ForceReload(true);

			car = cm.GetPlayerCar(data.id);
			Assert.Equal(data.colorIds[3], car.currentColorId);
			Assert.Equal(2, car.currentDecalColorId);
			Assert.Equal(part.id, car.GetCurrentPartGroupId());
			Assert.True(car.IsPartGroupOwned(part.id));
			Assert.Equal(decal.decalId, cm.GetPlayerCar(plain.id).GetCurrentDecalId());
			Assert.True(cm.GetPlayerCar(plain.id).IsDecalOwned(decal.decalId));
			Assert.Equal(cash - decal.price.Cash - part.price.Cash, PlayerData.Cash);
		}
		finally
		{
			PopupPrefabs.Remove();
			Object.Destroy(MenuControl.instance.mainShowcase.gameObject); Object.Destroy(MenuControl.instance.gameObject);
			Object.Destroy(hints.gameObject); Object.Destroy(cam); Object.Destroy(w.gameObject);
			Object.Destroy(plate.control.gameObject); Object.Destroy(plate.gameObject);
			MenuControl.instance = oldMenu;
			MenuTutorialItems.instance = oldHints;
			Engine.RunFrames(1);
		}
	}
}
