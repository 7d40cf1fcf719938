/*
 * Sets up the end-of-race results panel: which of the share and restart buttons appear, and which
 * single offer fills the middle slot with its icon, banner text and the handler name the middle
 * button will call. SetFor first hides everything through SetAllActive, then walks a priority
 * chain keyed on win or loss, race variant, fuel level, ad readiness and game count. Several
 * branches fall back to ShowIAP, which tints the bar, picks bonus and currency sprites for the
 * tier's special item, and records its variant id. SetForUnlockedTier hides the buttons and the
 * middle slot instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultsButtonGroup : MonoBehaviour
{
	public GameObject shareButton;

	public GameObject restartButton;

	[Space(10f)]
	public GameObject freeFuelIcon;

	public GameObject refillIcon;

	public GameObject extendIcon;

	public GameObject upgradeIcon;

	public GameObject boostIcon;

	public GameObject dealerIcon;

	public GameObject iapIcon;

	[Space(10f)]
	public GameObject iapGroup;

	public Color iapBarColor;

	public SpriteRenderer iapIconPic;

	public Sprite iapCashSprite;

	public Sprite iapPremiumSprite;

	public Sprite iapComboSprite;

	public SpriteRenderer iapBonusPic;

	public Sprite iap10bonusSprite;

	public Sprite iap15bonusSprite;

	public Sprite iap20bonusSprite;

	[Space(10f)]
	public GameObject middleGroup;

	public MenuButton middleButton;

	public SpriteRenderer bg;

	public TMPStringLabel description;

	/// <summary>
	/// Variant id of the special item picked by the most recent ShowIAP call; the other offers
	/// leave it unchanged.
	/// </summary>
	public string currentIAPId;

	public void SetForUnlockedTier()
	{
		// SetAllActive does not touch middleGroup, so it is hidden separately here.
		SetAllActive(false);
		middleGroup.SetActive(false);
	}

	public void SetFor(bool playerWon, RaceVariant variant, int playerMillis, int opponentMillis)
	{
		// Because everything starts hidden, each branch below only switches on what it needs.
		SetAllActive(false);
		bool videoAdReady = AdManagerExample.IsVideoAdReady();
		int totalGameCount = GameSessionInfo.totalGameCount;
		bool upgradedToMax = CarManager.Instance.CurrentPlayerCar.IsUpgradedToMax();
		if (playerWon && variant != RaceVariant.Zone)
		{
			// Unity reports systemMemorySize in megabytes, so devices with 600 or less never show
			// the share button.
			if (SystemInfo.systemMemorySize > 600)
			{
				shareButton.SetActive(true);
			}
			else
			{
				shareButton.SetActive(false);
			}
		}
		else if (!playerWon && variant != RaceVariant.Daily)
		{
			restartButton.SetActive(true);
		}
		// Incremented on every call, whichever offer ends up chosen.
		GameSessionInfo.resultsOfferShownTimes++;
		// Low fuel takes precedence over win or loss. The order is free fuel by video ad, then a
		// refill on odd game counts, then a tank extension if not yet owned, and otherwise the IAP
		// offer.
		if (PlayerData.Fuel <= 2 && !PlayerData.UnlimitedFuel)
		{
			if (videoAdReady)
			{
				freeFuelIcon.SetActive(true);
				description.RefreshWithId("results_banner_freefuel");
				middleButton.methodToCall = "FreeFuelAction";
			}
			else if (totalGameCount % 2 == 1)
			{
				refillIcon.SetActive(true);
				description.Refresh("results_banner_refill", "[gold]", GameData.instance.mechanic.fullRefillCost.ToString());
				middleButton.methodToCall = "RefillAction";
			}
			else if (!PlayerData.FuelTankExtension)
			{
				extendIcon.SetActive(true);
				description.RefreshWithId("results_banner_extend");
				middleButton.methodToCall = "ExtendAction";
			}
			else
			{
				ShowIAP();
			}
		}
		else if (!playerWon)
		{
			// Both times are ints, so the division truncates. 10500 / 10000 gives 1 and passes the
			// 0.95 test, while 9900 / 10000 gives 0 and passes only if the car is upgraded to max.
			if ((playerMillis / opponentMillis > 0.95f || upgradedToMax) && variant != RaceVariant.Daily)
			{
				boostIcon.SetActive(true);
				description.RefreshWithId("results_banner_boost");
				middleButton.methodToCall = "MechanicAction";
			}
			else if (!upgradedToMax && variant != RaceVariant.Daily)
			{
				upgradeIcon.SetActive(true);
				description.RefreshWithId("results_banner_upgrades");
				middleButton.methodToCall = "UpgradeAction";
			}
			else
			{
				ShowIAP();
			}
		}
		else
		{
			// Wins rotate through four offers by game count, and each falls back to the IAP offer
			// when it does not apply. A remainder of 0 lands in default, the dealer promotion.
			switch (totalGameCount % 4)
			{
			default:
				if (PromotionManager.Instance.HasAnySpecialPromotion())
				{
					dealerIcon.SetActive(true);
					description.RefreshWithId("results_banner_dealer");
					middleButton.methodToCall = "SpecialPromoAction";
				}
				else
				{
					ShowIAP();
				}
				break;
			case 1:
				ShowIAP();
				break;
			case 2:
				if (!PlayerData.FuelTankExtension && !PlayerData.UnlimitedFuel)
				{
					extendIcon.SetActive(true);
					description.RefreshWithId("results_banner_extend");
					middleButton.methodToCall = "ExtendAction";
				}
				else
				{
					ShowIAP();
				}
				break;
			case 3:
				if (!upgradedToMax)
				{
					upgradeIcon.SetActive(true);
					description.RefreshWithId("results_banner_upgrades");
					middleButton.methodToCall = "UpgradeAction";
				}
				else
				{
					ShowIAP();
				}
				break;
			}
		}
	}

	private void ShowIAP()
	{
		bg.color = iapBarColor;
		iapGroup.SetActive(true);
		ShopData shopData = GameData.instance.shopData;
		ShopData.SpecialItem specialItemForTier = shopData.GetSpecialItemForTier(RaceManager.Instance.ClampedUnlockedTier);
		string descriptionExtra = specialItemForTier.descriptionExtra;
		// Only "10" and "15" get their own bonus sprite; null or any other text shows the 20
		// sprite.
		if (descriptionExtra != null)
		{
			Dictionary<string, int> bonusIndices = new Dictionary<string, int>(2)
			{
				{ "10", 0 },
				{ "15", 1 }
			};
			int value;
			if (bonusIndices.TryGetValue(descriptionExtra, out value))
			{
				switch (value)
				{
				case 0:
					iapBonusPic.sprite = iap10bonusSprite;
					break;
				case 1:
					iapBonusPic.sprite = iap15bonusSprite;
					break;
				default:
					iapBonusPic.sprite = iap20bonusSprite;
					break;
				}
			}
			else
			{
				iapBonusPic.sprite = iap20bonusSprite;
			}
		}
		else
		{
			iapBonusPic.sprite = iap20bonusSprite;
		}
		// The amount and the id calls are both given the player's current cash and premium
		// balances.
		Reward currentVariantAmount = specialItemForTier.GetCurrentVariantAmount(PlayerData.Cash, PlayerData.PremiumCurrency);
		currentIAPId = specialItemForTier.GetCurrentVariantId(PlayerData.Cash, PlayerData.PremiumCurrency);
		// If the amount has neither currency, the icon and banner keep their earlier content, yet
		// the button still routes to IAPAction.
		if (currentVariantAmount.Cash > 0 && currentVariantAmount.PremiumCurrency > 0)
		{
			iapIconPic.sprite = iapComboSprite;
			description.Refresh("results_banner_iap_combo", "[cabl]", currentVariantAmount.Cash.ToString("n0", FormatHelper.numberFormatter), "[gobl]", currentVariantAmount.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}
		else if (currentVariantAmount.Cash > 0)
		{
			iapIconPic.sprite = iapCashSprite;
			description.Refresh("results_banner_iap", "[cabl]", currentVariantAmount.Cash.ToString("n0", FormatHelper.numberFormatter));
		}
		else if (currentVariantAmount.PremiumCurrency > 0)
		{
			iapIconPic.sprite = iapPremiumSprite;
			description.Refresh("results_banner_iap", "[gobl]", currentVariantAmount.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}
		middleButton.methodToCall = "IAPAction";
	}

	public void SetAllActive(bool active)
	{
		// This is the same memory rule as in SetFor, so passing true still keeps the share button
		// off on low-memory devices.
		if (SystemInfo.systemMemorySize > 600)
		{
			shareButton.SetActive(active);
		}
		else
		{
			shareButton.SetActive(false);
		}
		restartButton.SetActive(active);
		freeFuelIcon.SetActive(active);
		refillIcon.SetActive(active);
		extendIcon.SetActive(active);
		upgradeIcon.SetActive(active);
		boostIcon.SetActive(active);
		dealerIcon.SetActive(active);
		iapGroup.SetActive(active);
	}
}
