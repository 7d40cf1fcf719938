/*
 * Sells a boss car as a one-off in-app offer after a tier is beaten. SetForBeatenTier maps the
 * tier to a car id and purchase tier, and Setup fills in the sprites, the tier label and a fully
 * upgraded rating. On show, the pane subscribes to store events and shows a fallback price. On
 * hide, it clears the showcase, marks the offer shown and unsubscribes. Hiding is refused until
 * canExit is set, either by a purchase or by confirming the popup that PrepareToHide opens.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossCarPane : Pane {
	public SpriteRenderer tierPic;
	public TMPStringLabel tierDisplay;
	
	public SpritableTextMeshPro overallDisplay;
	public SpritableTextMeshPro priceDisplay;

	private bool canExit;

	private int bossItemIndex;

	private bool oneTimeOfferShowed;
	public Sprite[] boatNameSprites;
	
	public SpriteRenderer boat;
	public SpriteRenderer boatName;

	private string carId;

	private string iapId;

	private CarShowcase Showcase {
		get { return MenuControl.instance.specialShowcase; }
	}
	
	/// <summary>
	/// Example: tier 3 calls Setup("69", 4), which gives bossItemIndex 2 and iapId "bosscar_3". A
	/// tier outside 1–5 calls no Setup.
	/// </summary>
	public void SetForBeatenTier(int tier) {
		switch (tier) {
			case 1:
				Setup("67", 2);
				break;
			case 2:
				Setup("68", 3);
				break;
			case 3:
				Setup("69", 4);
				break;
			case 4:
				Setup("70", 5);
				break;
			case 5:
				Setup("76", 6);
				break;
		}

		if (tier < 5) {
			tierPic.sprite = MenuSprites.Instance.tierIcons[tier];
		} else {
			// Tier 5 and above show the last tier icon instead of indexing by tier.
			tierPic.sprite = MenuSprites.Instance.tierIcons[MenuSprites.Instance.tierIcons.Length - 1];
		}
	}

	void ShowCar(string id) {
		var baseName = "special_offer_spritesheet_0";
		var baseBoatName = "sp_boat_0";
		switch (id) {
			case "67":
				boat.sprite = MenuSprites.LoadFromMultipleSprite($"{baseName}3", $"{baseBoatName}4");
				boatName.sprite = boatNameSprites[0];
				break;
			case "68":
				boat.sprite = MenuSprites.LoadFromMultipleSprite($"{baseName}2", $"{baseBoatName}1");
				boatName.sprite = boatNameSprites[1];
				break;
			case "69":
				boat.sprite = MenuSprites.LoadFromMultipleSprite($"{baseName}2", $"{baseBoatName}2");
				boatName.sprite = boatNameSprites[2];
				break;
			case "70":
				boat.sprite = MenuSprites.LoadFromMultipleSprite($"{baseName}3", $"{baseBoatName}3");
				boatName.sprite = boatNameSprites[4];
				break;
			case "76":
				boat.sprite = MenuSprites.LoadFromMultipleSprite($"{baseName}1", $"{baseBoatName}5");
				boatName.sprite = boatNameSprites[3];
				break;
		}
	}
	
	public void Setup(string carId, int tier) {
		ShowCar(carId);
		this.carId = carId;
		
		// Setup receives tiers 2–6 here, so this index into bossCarReferenceCosts runs from 0 to
		// 4.
		bossItemIndex = tier - 2;

		iapId = $"bosscar_{tier - 1}";

		CarData currentCar = CarManager.Instance.GetCar(carId);
		if (currentCar.tier.ToString() != "5") {
			tierDisplay.RefreshWithParams(currentCar.tier.ToString());
		} else {
			var tier1 = currentCar.tier;
			tierDisplay.RefreshWithParams(tier1.ToString());
		}

		// The rating shown is the car's rating with all seven upgrade values set to 5.
		overallDisplay.SetText(currentCar.GetUpgradedRating(new UpgradeVals(5, 5, 5, 5, 5, 5, 5)).ToString());
	}

	protected override void WillShow() {
		base.WillShow();
		StoreManager.ItemPurchasedEvent += PurchaseSucceeded;
		
		priceDisplay.SetText(StoreManager.GetPriceStringFor(iapId));
		// An empty price means the store gave none, so a reference USD cost is shown until Initd
		// calls StoreInitialized to replace it.
		if (string.IsNullOrEmpty(priceDisplay.tmPro.text)) {
			StoreManager.Initd += StoreInitialized;
			priceDisplay.SetText($"{GameData.instance.shopData.bossCarReferenceCosts[bossItemIndex]} USD");
		}
	}

	protected override void WillHide() {
		base.WillHide();
		
		Showcase.ClearModel();
		Showcase.SetActive(false);
		
		PromotionManager.Instance.MarkBossCarShown();

		// Removing both handlers here balances the subscriptions made in WillShow.
		StoreManager.Initd -= StoreInitialized;
		StoreManager.ItemPurchasedEvent -= PurchaseSucceeded;
	}

	public override bool CanHide() {
		return base.CanHide() && canExit;
	}
	
	/// <summary>
	/// The flag stops a second popup coroutine from starting while the blur screenshot is pending.
	/// It is cleared once the popup is built, so a later hide attempt shows the popup again.
	/// </summary>
	IEnumerator WaitForOneTimePopup() {
		oneTimeOfferShowed = true;
		
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		
		CharacterPopup popup = PopupManager.GetCleanCharPopup();
		popup.Init(null);
		popup.SetPic("seller");
		popup.SetLabel("popup_boss_hello_label");
		popup.SetBody("popup_one_time");
		// "Yes" sets canExit and goes back; "No" only closes the popup and leaves the pane open.
		popup.SetButtons(
			new PopupButtonParams(PopupButton.Variant.Grey, () => ConfirmExit(), true, "popup_yes"),
			new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_no")
		);

		oneTimeOfferShowed = false;
	}

	public override void PrepareToHide() {
		if (!oneTimeOfferShowed) {
			// Starting the coroutine by its string name means this text must match the method
			// name.
			StartCoroutine("WaitForOneTimePopup");
		}
	}

	private void ConfirmExit() {
		canExit = true;
		MenuControl.instance.GoBack();
	}
	
	void StoreInitialized() {
		priceDisplay.SetText(StoreManager.GetPriceStringFor(iapId));
	}

	void PurchaseSucceeded(string itemId, int val) {
		// canExit must be true before ShowPane, or CanHide would block the switch to the garage.
		canExit = true;
		CarManager.Instance.CurrentPlayerCarId = carId;
		MenuControl.instance.ShowPane(PaneType.Garage, false);
	}

	private void PurchaseAction() {
		if (Device.IsConnected()) {
			StoreManager.PurchaseItem(iapId);
		} else {
			PopupManager.CreateNoNetPopup();
		}
	}

	private void CloseAction() {
		MenuControl.instance.GoBack();
	}
}
