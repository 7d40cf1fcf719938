/*
 * Wraps the Unibill billing library in a static facade that grants purchased goods, reports them
 * and keeps a saved spending total. Init subscribes to Unibill's ready, purchase and restore
 * callbacks, starts initialisation and loads the saved total. A purchase starts in PurchaseItem
 * and returns through ItemPurchaseSucceeded into AwardItem, which matches the product id against
 * shop data, grants the goods, reports analytics and adds a reference cost to the total.
 * RestorePurchases raises a shared flag that AwardItem checks, so restored transactions grant
 * goods without being counted, reported or priced.
 */
using System.Globalization;
using UnityEngine;
using System;
using System.Collections.Generic;
using Unibill;

public class StoreManager : MonoBehaviour
{
	/// <summary>
	/// Save and Load must use this same key; the total is stored under it as an invariant-culture
	/// string.
	/// </summary>
	private const string TotalPurchasedPrefsKey = "iaptotal";

	/// <summary>
	/// PurchaseItem checks this before contacting the biller; Init and Initialized both set it to
	/// true.
	/// </summary>
	private static bool isReady = false;
	/// <summary>
	/// True from RestorePurchases until the restore-finished callback. While it is set, AwardItem
	/// still grants items but skips session counters, analytics, cost totals, history and
	/// starter-pack currency.
	/// </summary>
	private static bool isBeingRestored = false;
	private static bool purchasesInitialized;

	/// <summary>
	/// Per-session count of awards keyed by product id. It grows only for non-restored awards and
	/// is never saved.
	/// </summary>
	private static Dictionary<string, int> history = new Dictionary<string, int>();

	/// <summary>
	/// Raised at the end of every AwardItem call with the product id and 0. The two-argument
	/// ForcePurchaseItem raises it with a caller-supplied value.
	/// </summary>
	public static event Action<string, int> ItemPurchasedEvent;
	public static event Action Initd;

	public static bool PurchasesInitialized { get { return purchasesInitialized; } }
	/// <summary>
	/// Sum of shop reference costs rather than localized prices. It is saved after every addition
	/// and read back by Load.
	/// </summary>
	public static float totalPurchasedCost;

	/// <summary>
	/// The handlers are subscribed before Unibiller.Initialise, so a callback raised during
	/// initialisation still reaches them. Load runs last and restores the saved total.
	/// </summary>
	public static void Init()
	{
		
	isReady = true;
			
			Unibiller.onBillerReady += Initialized;
		    Unibiller.onPurchaseComplete += ItemPurchaseSucceeded;
		    Unibiller.onPurchaseFailed += ItemPurchaseFailed;
		
	    	Unibiller.onTransactionsRestored += RestorePurchasesFinished;
		
			// Kick off the initialisation process.
		    Unibiller.Initialise(null);
		Load();
    }

	/// <summary>
	/// Unibill calls this when initialisation ends. It marks purchases as initialised and notifies
	/// Initd listeners.
	/// </summary>
	private static void Initialized(UnibillState state)
	{
		isReady = state == UnibillState.SUCCESS;
		isReady = true;
		
		purchasesInitialized = true;
		if (Initd != null)
			Initd();
	}
	
	/// <summary>
	/// The store receipt is passed on so ReportIAPToAnalytics can send it with the transaction.
	/// </summary>
	private static void ItemPurchaseSucceeded(PurchasableItem item)
	{
        AwardItem(item.Id, item.receipt);
	}
	
	private static void ItemPurchaseCancelled(PurchasableItem item)
	{
	}

	private static void ItemPurchaseFailed(Unibill.PurchaseFailedEvent item)
	{
		var errors = Unibiller.Errors;

        foreach (var error in errors)
        {
        }
	}

	/// <summary>
	/// When isReady is false the request is dropped without any callback. The click is reported
	/// right after the biller is asked, before any result is known.
	/// </summary>
	public static void PurchaseItem(string itemId)
	{
		if (isReady)
		{
			Unibiller.initiatePurchase(itemId, string.Empty);
			ReportIAPAttemptToAnalytics(itemId);
		}
	}
	
	/// <summary>
	/// Each of these three getters looks the product up in the biller again and returns one of its
	/// store-reported fields.
	/// </summary>
	public static string GetPriceStringFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).localizedPriceString;
	}
	public static decimal GetPriceFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).priceInLocalCurrency;
	}
	
	public static string GetCurrencyCodeFor(string itemId)
	{
		return Unibiller.GetPurchasableItemById(itemId).isoCurrencySymbol;
	}

    /// <summary>
    /// Awards the item without a receipt through the same path as a real purchase, including
    /// analytics and cost tracking unless a restore is running.
    /// </summary>
    public static void ForcePurchaseItem(string itemID)
    {
        AwardItem(itemID);
    }
	
	/// <summary>
	/// Only raises ItemPurchasedEvent; nothing is granted, saved or reported.
	/// </summary>
	public static void ForcePurchaseItem(string displayId, int actualValue)
	{
		if (ItemPurchasedEvent != null)
			ItemPurchasedEvent(displayId, actualValue);
	}

	public static void AwardItem(string itemID)
    {
        AwardItem(itemID, null);
    }

    /// <summary>
    /// Product kinds are tried in a fixed order: regular shop item, "ext_fuel", "unlimited_fuel",
    /// any id containing "bosscar", starter pack, then special items. The first match wins, and an
    /// id that matches none still gets premium status, the event and a history entry.
    /// </summary>
    public static void AwardItem(string itemID, string receipt)
	{
		// Premium is set before the id is matched, so even an unrecognised id marks the player
		// premium.
		PlayerData.SetPremium();
		
        var shopData = GameData.instance.shopData;
        int starterPackIndex = -1;

        if (shopData.items.ContainsKey(itemID))
		{
			ShopData.Item item = shopData.items[itemID];
			
			// The granted reward combines the paid and free amounts, while the success popup is
			// given item.amount alone.
			Reward reward = item.amount + item.freeAmount;
        	PlayerData.AddReward(reward, true);
            ProfileData.AddReward(reward);
			
			if (CanShowPopup())
				PopupManager.CreateIAPSuccessPopup(item.amount);
			
			// A refill is triggered when "refill" appears anywhere in the extra string.
			if (!string.IsNullOrEmpty(item.extra) && item.extra.Contains("refill"))
			{
				PlayerData.RefillFuel();
			}
			
            if (!isBeingRestored)
            {
                GameSessionInfo.iapsBought++;
			    ReportIAPToAnalytics(itemID, item.referenceCost, receipt);
                ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(item.referenceCost);
            }
		}
		else if (itemID == "ext_fuel")
		{
			PlayerData.SetTankExtended();

			if (CanShowPopup())
				PopupManager.CreateIAPTankSuccessPopup();

            if (!isBeingRestored)
            {
                GameSessionInfo.iapsBought++;
                ReportIAPToAnalytics(itemID, shopData.extFuelReferenceCost, receipt);
                ReportNormalPurchaseToAnalytics(itemID);
                AddPurchaseCost(shopData.extFuelReferenceCost);
            }
		}
		else if (itemID == "unlimited_fuel")
		{
			PlayerData.SetUnlimitedFuel();

            if (!isBeingRestored)
            {
                GameSessionInfo.iapsBought++;
                ReportIAPToAnalytics(itemID, shopData.unlFuelReferenceCost, receipt);
                ReportNormalPurchaseToAnalytics(itemID);
                AddPurchaseCost(shopData.unlFuelReferenceCost);
            }
		}
        else if (itemID.Contains("bosscar"))
        {
            var carNumber = itemID.Replace("bosscar_", string.Empty);
            // For a number other than 1 to 5, no car is bought, but the index stays 0, so the
            // first boss car's cost is still reported and added.
            var bossCarReferenceCostIndex = 0;

            switch (carNumber)
            {
                case "1":
                    CarManager.Instance.BuyCar("67", true, 0, true);
                    bossCarReferenceCostIndex = 0;
                    break;
                case "2":
                    CarManager.Instance.BuyCar("68", true, 0, true);
                    bossCarReferenceCostIndex = 1;
                    break;
                case "3":
                    CarManager.Instance.BuyCar("69", true, 0, true);
                    bossCarReferenceCostIndex = 2;
                    break;
                case "4":
                    CarManager.Instance.BuyCar("70", true, 0, true);
                    bossCarReferenceCostIndex = 3;
                    break;
                case "5":
                    CarManager.Instance.BuyCar("76", true, 0, true);
                    bossCarReferenceCostIndex = 4;
                    break;
            }

            if (!isBeingRestored)
            {
                GameSessionInfo.iapsBought++;
                ReportIAPToAnalytics(itemID, shopData.bossCarReferenceCosts[bossCarReferenceCostIndex],
                    receipt);
                ReportNormalPurchaseToAnalytics(itemID);
				AddPurchaseCost(shopData.bossCarReferenceCosts[bossCarReferenceCostIndex]);
            }
        }
        else if ((starterPackIndex = Array.FindIndex(shopData.starterPacks, sp => sp.id == itemID)) != -1)
        {
            StarterPackData starterPackData = shopData.starterPacks[starterPackIndex];

            if (starterPackData.HasCar())
            {
                CarManager.Instance.BuyCar(starterPackData.carId, true, 0, true);
            }

            if (starterPackData.HasUnlimitedFuel())
            {
                PlayerData.SetUnlimitedFuel();
            }

            // Pack currency is granted only outside a restore, while the car and unlimited fuel
            // above are granted either way.
            if (!isBeingRestored)
            {
                if (starterPackData.HasCurrency1())
                {
                    // A Cash currency fills the first Reward slot, and any other type fills the
                    // second.
                    var reward = (starterPackData.currency1.type == CurrencyType.Cash) ? new Reward(starterPackData.currency1.amount, 0, 0) : new Reward(0, starterPackData.currency1.amount, 0);
                    PlayerData.AddReward(reward, true);
                    ProfileData.AddReward(reward);
                }

                if (starterPackData.HasCurrency2())
                {
                    var reward = (starterPackData.currency2.type == CurrencyType.Cash) ? new Reward(starterPackData.currency2.amount, 0, 0) : new Reward(0, starterPackData.currency2.amount, 0);
                    PlayerData.AddReward(reward, true);
                    ProfileData.AddReward(reward);
                }
            }

            // Starter packs report through ReportPackPurchaseToAnalytics instead of
            // ReportNormalPurchaseToAnalytics. The pack counter is raised first, so the report
            // includes this purchase.
            if (!isBeingRestored)
            {
                GameSessionInfo.iapsBought++;
                AdditionalAnalyticsData.TotalStarterPacksPurchases++;
                ReportPackPurchaseToAnalytics(starterPackData.id);
				ReportIAPToAnalytics(itemID, starterPackData.referenceCost, receipt);
				AddPurchaseCost(starterPackData.referenceCost);
            }
        }
		else
		{
			// Strips the variant suffixes to reach the shared special-item key, e.g. "sale_gold"
			// becomes "sale". Replace removes these strings wherever they occur. The full id still
			// selects the variant through GetRewardById.
			var specialItemId = itemID.Replace("_cash", string.Empty).Replace("_gold", string.Empty).Replace("_combo", string.Empty);

            if (shopData.specialItems.ContainsKey(specialItemId))
			{
				ShopData.SpecialItem specialItem = shopData.specialItems[specialItemId];
				Reward reward = specialItem.GetRewardById(itemID);

	        	PlayerData.AddReward(reward, true);
                ProfileData.AddReward(reward);

				if (CanShowPopup())
					PopupManager.CreateIAPSuccessPopup(reward);
				
				// Special items refill fuel whatever reward they carry.
				PlayerData.RefillFuel();

                if (!isBeingRestored)
                {
                    GameSessionInfo.iapsBought++;
                    ReportIAPToAnalytics(itemID, specialItem.referenceCost, receipt);
                    ReportNormalPurchaseToAnalytics(itemID);
					AddPurchaseCost(specialItem.referenceCost);
                }
			}
		}
		
		// Fires for every id, including unmatched and restored ones, always with 0.
		if (ItemPurchasedEvent != null)
			ItemPurchasedEvent(itemID, 0);

		if (!isBeingRestored)
		{
			if (history.ContainsKey(itemID))
				history[itemID]++;
			else
				history.Add(itemID, 1);
		}
	}

	/// <summary>
	/// Every added cost is saved at once, so the stored total matches memory after each counted
	/// purchase.
	/// </summary>
	static void AddPurchaseCost(float cost)
	{
		totalPurchasedCost += cost;
		Save();
	}

	/// <summary>
	/// Restores the purchases.
	/// </summary>
	public static void RestorePurchases()
	{
        // The flag is set before the biller is asked, so awards arriving from the restore are
        // recognised. RestorePurchasesFinished clears it whatever success value it receives.
        isBeingRestored = true;
	    Unibiller.restoreTransactions();
	}

    private static void RestorePurchasesFinished(bool success)
    {
        isBeingRestored = false;
    }

	private static void Save()
	{
		// The invariant culture keeps the decimal separator stable across locales, matching the
		// parse in Load.
		SaveManager.Instance.SetString(TotalPurchasedPrefsKey, totalPurchasedCost.ToString(CultureInfo.InvariantCulture));
	}

	public static void Load()
	{
		try
		{
			// Any exception, such as a missing or malformed value, resets the total to 0.
			totalPurchasedCost = float.Parse(SaveManager.Instance.GetString(TotalPurchasedPrefsKey), CultureInfo.InvariantCulture);
		}
		catch
		{
			totalPurchasedCost = 0f;
		}
	}

    /// <summary>
    /// The float reference cost goes to the transaction report cast to decimal and to the other two
    /// reports as-is with "USD". Those two are skipped when the biller does not know the id.
    /// </summary>
    private static void ReportIAPToAnalytics(string itemId, float decimalPrice, string receipt)
    {
        Analytics.ReportTransaction(itemId, (decimal)decimalPrice, receipt);

        var purchasableItem = Unibiller.GetPurchasableItemById(itemId);

		if (purchasableItem != null)
		{
			SocialMedia.instance.ReportPurchaseEvent(decimalPrice, "USD", new Dictionary<string, object>() { { "bundle_id", purchasableItem.LocalId } });
			Analytics.ReportGoogleIAPEvent(itemId, purchasableItem.name, purchasableItem.LocalId, purchasableItem.PurchaseType.ToString(), decimalPrice, 1, "USD");
		}
    }

    private static void ReportIAPAttemptToAnalytics(string itemId)
    {
        var purchasableItem = Unibiller.GetPurchasableItemById(itemId);

		if (purchasableItem != null)
		{
			SocialMedia.instance.ReportEvent("shop_item_clicked", new Dictionary<string, object>() { { "bundle_id", purchasableItem.LocalId } });
		}
    }

    private static void ReportNormalPurchaseToAnalytics(string itemId)
    {
        const string eventId = "shop_purchase_basic";

        var eventParams = new Dictionary<string, object>();
        eventParams.Add("purchase_id", itemId);
        // AwardItem has already incremented iapsBought, so this count includes the current
        // purchase.
        eventParams.Add("shop_purchase_amount", GameSessionInfo.iapsBought);
        eventParams.Add("unlocked_tier", "T" + RaceManager.Instance.UnlockedTier);
        eventParams.Add("have_endless", PlayerData.UnlimitedFuel);
        eventParams.Add("burned_fuel", ProfileData.TotalUsedFuel);
        eventParams.Add("current_car_id", CarManager.Instance.CurrentPlayerCarId);
        eventParams.Add("last_boss", RaceManager.Instance.GetLastBossAnalyticsId());

        Analytics.ReportStoreEvent(eventId, eventParams);

        const string loseEventId = "shop_purchase_ratio";

        eventParams = new Dictionary<string, object>();
        eventParams.Add("wins_session", GameSessionInfo.totalWinCount);
        eventParams.Add("losses_session", GameSessionInfo.totalLoseCount);
        // Wins minus losses, e.g. 5 wins and 7 losses give -2.
        eventParams.Add("winlose_session_balance", GameSessionInfo.totalWinCount - GameSessionInfo.totalLoseCount);
        eventParams.Add("last_race_win", GameSessionInfo.IsLastRaceWon());

        Analytics.ReportStoreEvent(loseEventId, eventParams);
    }

    private static void ReportPackPurchaseToAnalytics(string packId)
    {
        const string eventId = "pack_purchase_basic";

        var eventParams = new Dictionary<string, object>();
        eventParams.Add("pack_purchase_id", packId);
        eventParams.Add("pack_purchase_amount", AdditionalAnalyticsData.TotalStarterPacksPurchases);
        eventParams.Add("unlocked_tier", "T" + RaceManager.Instance.UnlockedTier);
        eventParams.Add("have_endless", PlayerData.UnlimitedFuel);
        eventParams.Add("burned_fuel", ProfileData.TotalUsedFuel);
        eventParams.Add("last_boss", RaceManager.Instance.GetLastBossAnalyticsId());
        eventParams.Add("buy_from_bar", GameSessionInfo.manuallyEnteredIntoStarter);

        Analytics.ReportStoreEvent(eventId, eventParams);

        const string loseEventId = "pack_purchase_ratio";

        eventParams = new Dictionary<string, object>();
        eventParams.Add("wins_session", GameSessionInfo.totalWinCount);
        eventParams.Add("losses_session", GameSessionInfo.totalLoseCount);
        eventParams.Add("winlose_session_balance", GameSessionInfo.totalWinCount - GameSessionInfo.totalLoseCount);
        eventParams.Add("last_race_win", GameSessionInfo.IsLastRaceWon());

        Analytics.ReportStoreEvent(loseEventId, eventParams);
    }

    private static bool CanShowPopup()
    {
        // Popups appear only when the loaded scene is named exactly "Menu"; purchases completed in
        // any other scene grant silently.
        return Application.loadedLevelName == "Menu";
    }

    private static string GetTag()
    {
        return "[StoreManager] ";
    }
}
