/*
 * Keeps a static stack of popup windows and offers one factory method per kind of message. Each
 * Create method spawns a prefab through GetCleanPopup, GetCleanCharPopup or GetCleanBigCharPopup.
 * Spawning pushes the new popup onto the stack so that only the newest one stays active. The
 * method then fills in the popup's label and body string keys and its buttons. When a popup raises
 * Popup.ClosedEvent, PopupClosed drops it from the stack and reactivates the one beneath. That
 * hook exists only after Init has run, so Init must be called once before popups close.
 */
using System;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
	public const string NormalPopupPath = "Prefabs/Popups/Popup";

	public const string CharacterPopupPath = "Prefabs/Popups/CharacterPopup";

	public const string CharacterBigPopupPath = "Prefabs/Popups/CharacterBigPopup";

	/// <summary>
	/// All popups spawn at this one point, so stacked popups overlap exactly and rely on
	/// activation, not position, to show only the top one.
	/// </summary>
	private static readonly Vector3 popupPosition = new Vector3(0f, 0f, -200f);

	/// <summary>
	/// Guards Init so the ClosedEvent handler is subscribed once and PopupClosed does not run twice
	/// for a single close.
	/// </summary>
	private static bool initialized;

	/// <summary>
	/// Open popups with the newest on top; PushPopup, BringToTop and PopupClosed keep only the top
	/// entry active.
	/// </summary>
	private static PseudoStack<Popup> stack = new PseudoStack<Popup>();

	public static void Init()
	{
		if (!initialized)
		{
			Popup.ClosedEvent += PopupClosed;
			initialized = true;
		}
	}

	/// <summary>
	/// Single-button info dialog: closeAction is handed to Popup.Init, while confirmAction runs
	/// from the grey OK button.
	/// </summary>
	public static void CreateInfoPopup(Action confirmAction, Action closeAction, string label, string body)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(closeAction);
		cleanPopup.SetLabel(label);
		cleanPopup.SetBody(body);
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, confirmAction, true, "popup_ok"));
	}

	public static void CreateInsufficientFundsPopup(CurrencyType currencyType)
	{
		CreateInsufficientFundsPopup(currencyType, null);
	}

	/// <summary>
	/// The label and body keys follow the currency: an enum value of zero selects the cash strings
	/// and any other value the gold strings. The orange button opens the shop for that currency,
	/// then invokes onGoShop when it is not null.
	/// </summary>
	public static void CreateInsufficientFundsPopup(CurrencyType currencyType, Action onGoShop)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel((currencyType != 0) ? "popup_not_enough_gold_label" : "popup_not_enough_cash_label");
		cleanPopup.SetBody((currencyType != 0) ? "popup_not_enough_gold_body" : "popup_not_enough_cash_body");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, delegate
		{
			GoToShop(currencyType);
			if (onGoShop != null)
			{
				onGoShop();
			}
		}, true, "popup_go_shop"));
	}

	/// <summary>
	/// Gold-only variant whose body key comes from the caller; its shop button always opens the
	/// shop for CurrencyType.Premium.
	/// </summary>
	public static void CreateInsufficientGoldPopup(string bodyId, Action onGoShop = null)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_not_enough_gold_label");
		cleanPopup.SetBody(bodyId);
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, delegate
		{
			GoToShop(CurrencyType.Premium);
			if (onGoShop != null)
			{
				onGoShop();
			}
		}, true, "popup_go_shop"));
	}

	public static void GoToShop()
	{
		MenuControl.instance.ShowShop();
	}

	public static void GoToShop(CurrencyType currencyType)
	{
		MenuControl.instance.ShowShop(currencyType);
	}

	/// <summary>
	/// The body key receives the price and the race count as plain ToString text, in that order,
	/// with no number grouping.
	/// </summary>
	public static void CreateBuyMechanicPopup(int premiumPrice, int races, Action onBuyAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_pay_mech_label");
		cleanPopup.SetBody("popup_pay_mech", premiumPrice.ToString(), races.ToString());
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, onBuyAction, true, "popup_buy"));
	}

	/// <summary>
	/// A positive amount shows the priced body with a currency icon tag and the amount formatted
	/// with "n0" through FormatHelper.numberFormatter; for example 2500 cash passes "[cash]" and
	/// the formatted 2500. Zero or a negative amount switches to the free body key. Any currency
	/// other than Cash gets the gold tag.
	/// </summary>
	public static void CreateBuyUpgradePopup(CurrencyType currency, int amount, Action onBuyAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_pay_upgrade_label");
		if (amount > 0)
		{
			string arg = (currency == CurrencyType.Cash) ? "[cash]" : "[gold]";
			string arg2 = amount.ToString("n0", FormatHelper.numberFormatter);
			cleanPopup.SetBody("popup_pay_upgrade", arg, arg2);
		}
		else
		{
			cleanPopup.SetBody("popup_get_upgrade");
		}
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, onBuyAction, true, "popup_buy"));
	}

	public static void CreateBuyCarPopup(CurrencyType currency, int amount, Action onBuyAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_pay_car_label");
		string arg = (currency == CurrencyType.Cash) ? "[cash]" : "[gold]";
		string arg2 = amount.ToString("n0", FormatHelper.numberFormatter);
		cleanPopup.SetBody("popup_pay_car", arg, arg2);
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, onBuyAction, true, "popup_buy"));
	}

	/// <summary>
	/// Shows the cash price whenever the price has one, otherwise the premium amount; unlike the
	/// other purchase popups, the amount is not passed through the number formatter.
	/// </summary>
	public static void CreateBuyDecalPopup(Price price, Action onBuyAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_are_you_sure");
		string arg = (!price.HasCashPrice()) ? "[gold]" : "[cash]";
		string arg2 = (!price.HasCashPrice()) ? price.premiumCurrency.ToString() : price.cash.ToString();
		cleanPopup.SetBody("popup_pay_decal", arg, arg2);
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, onBuyAction, true, "popup_buy"));
	}

	public static void CreateNoFuelPopup(Action buyAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_no_fuel_label");
		cleanPopup.SetBody("popup_no_fuel");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, buyAction, true, "popup_get_fuel"));
	}

	public static void CreateSkipDeliveryPopup(Action skipAction)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_skip_delivery_label");
		cleanPopup.SetBody("popup_skip_delivery");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, skipAction, true, "popup_button_delivery"));
	}

	/// <summary>
	/// Uses the big character popup with three buttons: decline, race anyway (grey) and upgrade
	/// (orange).
	/// </summary>
	public static void CreateRaceImpossiblePopup(Action upgradeAction, Action raceAnywayAction)
	{
		CharacterPopup cleanBigCharPopup = GetCleanBigCharPopup();
		cleanBigCharPopup.Init(null);
		cleanBigCharPopup.SetLabel("popup_race_impossible_label");
		cleanBigCharPopup.SetBody("popup_race_impossible_body");
		cleanBigCharPopup.SetPic("mechanic");
		cleanBigCharPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Grey, raceAnywayAction, true, "popup_race_impossible_race_anyway"), new PopupButtonParams(PopupButton.Variant.Orange, upgradeAction, true, "popup_race_impossible_upg"));
	}

	/// <summary>
	/// cancelAction is wired both into Init as the close action and onto the decline button.
	/// </summary>
	public static void CreateLowFuelDailyPopup(Action cancelAction, Action confirmAction)
	{
		CharacterPopup cleanCharPopup = GetCleanCharPopup();
		cleanCharPopup.Init(cancelAction);
		cleanCharPopup.SetLabel("popup_race_impossible_label");
		cleanCharPopup.SetBody("popup_last_fuel_daily_prompt");
		cleanCharPopup.SetPic("mechanic");
		cleanCharPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, cancelAction, true, "popup_no_thanks"), new PopupButtonParams(PopupButton.Variant.Orange, confirmAction, true, "popup_sure"));
	}

	public static void CreateNoNetPopup()
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_no_net_label");
		cleanPopup.SetBody("popup_no_net");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
	}

	public static void CreateIAPTankSuccessPopup()
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_iap_label");
		cleanPopup.SetBody("popup_iap_extend");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
	}

	public static void CreateIAPSuccessPopup(CurrencyType currencyType, int amount)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_iap_label");
		string arg = (currencyType == CurrencyType.Cash) ? "[cash]" : "[gold]";
		cleanPopup.SetBody("popup_iap", arg, amount.ToString("n0", FormatHelper.numberFormatter));
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
	}

	/// <summary>
	/// When both amounts are positive, the combined body lists cash then gold. Otherwise a
	/// non-positive Cash picks the gold amount, so Cash 0 and PremiumCurrency 40 passes "[gold]"
	/// and 40, and if both are zero the gold tag and 0 are shown.
	/// </summary>
	public static void CreateIAPSuccessPopup(Reward reward)
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.SetLabel("popup_iap_label");
		if (reward.Cash > 0 && reward.PremiumCurrency > 0)
		{
			cleanPopup.SetBody("popup_iap_both", "[cash]", reward.Cash.ToString("n0", FormatHelper.numberFormatter), "[gold]", reward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
		}
		else
		{
			string arg = (reward.Cash <= 0) ? "[gold]" : "[cash]";
			int amount = (reward.Cash <= 0) ? reward.PremiumCurrency : reward.Cash;
			cleanPopup.SetBody("popup_iap", arg, amount.ToString("n0", FormatHelper.numberFormatter));
		}
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
	}

	/// <summary>
	/// Hides the label instead of setting one, so only the body and the OK button remain.
	/// </summary>
	public static void CreateNoVideoPopup()
	{
		Popup cleanPopup = GetCleanPopup();
		cleanPopup.Init(null);
		cleanPopup.HideLabel();
		cleanPopup.SetBody("no_video");
		cleanPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
	}

	/// <summary>
	/// Spawning and pushing hides whatever popup was on top; callers still have to call Init and
	/// the setters on the returned popup.
	/// </summary>
	public static Popup GetCleanPopup()
	{
		Popup popup = CreationHelper.Spawn<Popup>(GetPopupPath(PopupType.Normal), popupPosition);
		PushPopup(popup);
		return popup;
	}

	public static CharacterPopup GetCleanCharPopup()
	{
		CharacterPopup characterPopup = CreationHelper.Spawn<CharacterPopup>(GetPopupPath(PopupType.Character), popupPosition);
		PushPopup(characterPopup);
		return characterPopup;
	}

	public static CharacterPopup GetCleanBigCharPopup()
	{
		CharacterPopup characterPopup = CreationHelper.Spawn<CharacterPopup>(GetPopupPath(PopupType.CharacterBig), popupPosition);
		PushPopup(characterPopup);
		return characterPopup;
	}

	/// <summary>
	/// Returns at once if the popup is already on top, otherwise hides the current top; a popup
	/// already in the stack is taken out, pushed again and reactivated.
	/// </summary>
	public static void BringToTop(Popup popup)
	{
		if (stack.Count > 0)
		{
			Popup popup2 = stack.Peek();
			if (popup == popup2)
			{
				return;
			}
			popup2.SetActive(false);
		}
		if (stack.Contains(popup))
		{
			stack.RemoveFromEnd(popup);
			stack.Push(popup);
			popup.SetActive(true);
		}
		else
		{
			stack.Push(popup);
		}
	}

	/// <summary>
	/// Hiding the old top before activating the new one keeps at most one popup active at a time.
	/// </summary>
	public static void PushPopup(Popup popup)
	{
		if (stack.Count > 0)
		{
			stack.Peek().SetActive(false);
		}
		popup.SetActive(true);
		stack.Push(popup);
	}

	/// <summary>
	/// Runs for Popup.ClosedEvent once Init has subscribed it. The closed popup is removed by
	/// reference, then whatever is now on top is reactivated, so closing the top of three popups
	/// shows the second.
	/// </summary>
	public static void PopupClosed(Popup popup)
	{
		if (stack.Count > 0)
		{
			stack.RemoveFromEnd(popup);
			if (stack.Count > 0)
			{
				stack.Peek().SetActive(true);
			}
		}
	}

	/// <summary>
	/// True while any popup is on the stack, whether or not it is the active one.
	/// </summary>
	public static bool HasActivePopups()
	{
		return stack.Count > 0;
	}

	/// <summary>
	/// Destroys each stacked popup's game object and empties the stack; the null check skips
	/// entries whose objects Unity has already destroyed, since those compare equal to null.
	/// </summary>
	public static void ClearAll()
	{
		if (stack != null)
		{
			foreach (Popup item in stack)
			{
				if (item != null)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			stack.Clear();
		}
	}

	/// <summary>
	/// Custom and any unlisted type fall back to the normal popup prefab.
	/// </summary>
	private static string GetPopupPath(PopupType type)
	{
		switch (type)
		{
		case PopupType.Normal:
			return "Prefabs/Popups/Popup";
		case PopupType.Character:
			return "Prefabs/Popups/CharacterPopup";
		case PopupType.CharacterBig:
			return "Prefabs/Popups/CharacterBigPopup";
		case PopupType.Custom:
			return "Prefabs/Popups/Popup";
		default:
			return "Prefabs/Popups/Popup";
		}
	}

	public static string GetTag()
	{
		return "[PopupManager] ";
	}

	/// <summary>
	/// Unity calls this after a scene load; the entries are dropped without destroying their
	/// objects.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		stack.Clear();
	}
}
