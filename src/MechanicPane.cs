/*
 * Runs the mechanic screen in two modes: Race mode sells mechanic help packages for premium
 * currency, and Fuel mode offers a full refill, tank purchases through the store and a free-fuel
 * subview. SetMode must be called before the pane shows, because Refresh branches on currentMode
 * alone. WillShow subscribes to PlayerData purchase events and WillHide removes those handlers.
 * Buying a help package runs TryBuy, which stores the option and its cost, and the popup's
 * BuyMechanic callback then spends them. Most popups and social actions wait for a BlurTexture
 * screenshot, and coroutines started by a string must keep their method names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.MoPubLib;
using UnityEngine;

public class MechanicPane : Pane
{
	public enum Mode
	{
		Race,
		Fuel
	}

	public GameObject mainGroup;

	public GameObject mechActiveGroup;

	public GameObject mechInactiveGroup;

	public SpritableTextMeshPro racesLeftDisplay;

	public MechanicButton[] buttons;

	private MechanicData mechanicData;

	public GameObject fuelGroup;

	public GameObject freeFuelGroup;

	public GameObject upgradeTankButton;

	public GameObject freeFuelButton;

	public FuelCountdownDisplay fuelCountdownDisplay;

	/// <summary>
	/// Read by every Refresh; nothing here resets it, so it keeps the last value given to SetMode.
	/// </summary>
	private MechanicPane.Mode currentMode;

	/// <summary>
	/// Written by TryBuy and read later by BuyMechanic when the confirmation popup calls it.
	/// </summary>
	private int selectedMechanicOption;

	/// <summary>
	/// Cost stored by TryBuy for BuyMechanic; it is 0 for the free tutorial option.
	/// </summary>
	private int currentOptionCost;

	public SpritableTextMeshPro refillCostDisplay;

	public DisableableMenuButton fullRefillButton;

	public DisableableMenuButton unlimitedTankButton;

	public SpritableTextMeshPro tankUpgradePriceDisplay;

	public SpritableTextMeshPro unlimitedFuelPriceDisplay;

	public SpriteRenderer twitterFuelIcon;

	public SpriteRenderer followFuelIcon;

	public GameObject refillTwitt;

	public GameObject shareTwitt;

	public Transform watchVideo;

	/// <summary>
	/// True while the free-fuel subview is shown; FreeFuelAction sets it and PrepareToHide clears
	/// it.
	/// </summary>
	private bool isFreeFuelChosen;

	public void SetMode(MechanicPane.Mode mode)
	{
		this.currentMode = mode;
	}

	public override void Init()
	{
		base.Init();
		// Cached once; TryBuy and BuyMechanic index its helpDatas by button index.
		this.mechanicData = GameData.instance.mechanic;
	}

	protected override void WillShow()
	{
		base.WillShow();
		PlayerData.FuelTankExtendedEvent += new EventExtensions.EventDelegate(this.UpgradeTankSuccess);
		PlayerData.UnlimitedFuelBoughtEvent += new EventExtensions.EventDelegate(this.UnlimitedFuelBought);
		// Probes the store price: an empty result means prices are not loaded yet, so reference
		// costs from shopData with a USD suffix are shown and StoreInitialized replaces them when
		// the store raises Initd.
		this.unlimitedFuelPriceDisplay.SetText(StoreManager.GetPriceStringFor("unlimited_fuel"));
		if (string.IsNullOrEmpty(this.unlimitedFuelPriceDisplay.tmPro.text))
		{
			StoreManager.Initd += new Action(this.StoreInitialized);
			ShopData shopData = GameData.instance.shopData;
			this.tankUpgradePriceDisplay.SetText(shopData.extFuelReferenceCost + " USD");
			this.unlimitedFuelPriceDisplay.SetText(shopData.unlFuelReferenceCost + " USD");
		}
		else
		{
			this.tankUpgradePriceDisplay.SetText(StoreManager.GetPriceStringFor("ext_fuel"));
			this.unlimitedFuelPriceDisplay.SetText(StoreManager.GetPriceStringFor("unlimited_fuel"));
		}
		this.Refresh();
	}

	protected override void WillHide()
	{
		base.WillHide();
		// Also removes the store handler in case StoreInitialized has not run while the pane was
		// open.
		StoreManager.Initd -= new Action(this.StoreInitialized);
		PlayerData.FuelTankExtendedEvent -= new EventExtensions.EventDelegate(this.UpgradeTankSuccess);
		PlayerData.UnlimitedFuelBoughtEvent -= new EventExtensions.EventDelegate(this.UnlimitedFuelBought);
		MenuTutorialItems.instance.mechanicLeave.SetActive(false);
	}

	public override void Refresh()
	{
		if (this.currentMode == MechanicPane.Mode.Race)
		{
			this.fuelGroup.SetActive(false);
			// With races left, only the count is shown. At zero the buttons are filled from
			// helpDatas, which must have at least as many entries as there are buttons, and in the
			// Started or Explained mechanic step the first button is marked free.
			bool noMechanicRaces = PlayerData.MechanicRaces <= 0;
			this.mainGroup.SetActive(true);
			this.mechActiveGroup.SetActive(!noMechanicRaces);
			this.mechInactiveGroup.SetActive(noMechanicRaces);
			if (!noMechanicRaces)
			{
				this.racesLeftDisplay.SetText(PlayerData.MechanicRaces.ToString());
			}
			else
			{
				MechanicHelpData[] helpDatas = GameData.instance.mechanic.helpDatas;
				for (int i = 0; i < this.buttons.Length; i++)
				{
					this.buttons[i].SetData(helpDatas[i]);
				}
				if (TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Explained || TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Started)
				{
					this.buttons[0].SetFree(helpDatas[0]);
					MenuTutorialItems.instance.mechanicBuy.SetActive(true);
				}
			}
		}
		else
		{
			if (this.isFreeFuelChosen)
			{
				// A stored value of 0 (or none) under TWFollowed keeps the follow icon fully
				// opaque; any other value dims it to alpha 0.15.
				int i = PlayerPrefs.GetInt("TWFollowed", 0);
				if (i == 0)
				{
					this.followFuelIcon.color = Color.white;
				}
				else
				{
					Color color = this.followFuelIcon.color;
					color.a = 0.15f;
					this.followFuelIcon.color = color;
				}
				SocialMedia.followFuelIcon = this.followFuelIcon;
				SocialMedia.twitterFuelIcon = this.twitterFuelIcon;
				this.fuelGroup.SetActive(false);
				this.freeFuelGroup.SetActive(true);
				// systemMemorySize is in megabytes; at 600 or less both social buttons are hidden
				// and the watch-video button moves to the first one's position.
				if (SystemInfo.systemMemorySize <= 600)
				{
					this.refillTwitt.SetActive(false);
					this.shareTwitt.SetActive(false);
					this.watchVideo.position = this.refillTwitt.transform.position;
				}
				// The last tweet time is stored as DateTime ticks. The tweet icon is fully opaque
				// when nothing is stored or more than 12 hours have passed, so 13 hours gives full
				// opacity and 5 hours dims it to 0.15.
				string s = PlayerPrefs.GetString("PrevTweetTimeTicks", string.Empty);
				TimeSpan timeSpan = DateTime.Now - DateTime.Now;
				if (!string.IsNullOrEmpty(s))
				{
					DateTime dateTime = new DateTime(Convert.ToInt64(s));
					DateTime now = DateTime.Now;
					timeSpan = now - dateTime;
				}
				if (string.IsNullOrEmpty(s) || timeSpan.TotalHours > 12.0)
				{
					this.twitterFuelIcon.color = Color.white;
				}
				else
				{
					Color iconColor = this.twitterFuelIcon.color;
					iconColor.a = 0.15f;
					this.twitterFuelIcon.color = iconColor;
				}
			}
			else
			{
				this.fuelGroup.SetActive(true);
				this.freeFuelGroup.SetActive(false);
			}
			this.mainGroup.SetActive(false);
			this.refillCostDisplay.SetText(GameData.instance.mechanic.fullRefillCost.ToString());
			this.fullRefillButton.SetEnabled(!PlayerData.IsFuelFull());
			this.unlimitedTankButton.SetEnabled(!PlayerData.UnlimitedFuel);
			this.upgradeTankButton.SetActive(!PlayerData.FuelTankExtension);
			// While fuel is not full, Refresh schedules itself for one second after the next free
			// refill so the countdown and buttons update; full fuel cancels that.
			if (PlayerData.IsFuelFull())
			{
				this.fuelCountdownDisplay.SetActive(false);
				this.CancelInvoke(new MonoBehExtensions.Task(this.Refresh));
			}
			else
			{
				// The countdown is shown only when NextRefillSeconds is not negative.
				this.fuelCountdownDisplay.SetActive(FreeFuelTimer.Instance.NextRefillSeconds >= 0);
				this.fuelCountdownDisplay.Set(FreeFuelTimer.Instance.NextRefillSeconds, FreeFuelTimer.Instance.GetRefillTime());
				this.Reinvoke(new MonoBehExtensions.Task(this.Refresh), (float)(FreeFuelTimer.Instance.NextRefillSeconds + 1));
			}
			MenuTutorialItems.instance.mechanicBuy.SetActive(false);
		}
	}

	/// <summary>
	/// After the blur, records the option and its cost for BuyMechanic; option 0 costs 0 in the
	/// Started or Explained mechanic step. Only an affordable cost opens the buy popup.
	/// </summary>
	private IEnumerator TryBuy(int index)
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		this.selectedMechanicOption = index;
		MechanicHelpData data = this.mechanicData.helpDatas[index];
		this.currentOptionCost = data.premiumCost;
		if (index == 0 && (TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Explained || TutorialManager.Instance.MechanicStep == MechanicTutorialStep.Started))
		{
			this.currentOptionCost = 0;
		}
		if (PlayerData.CanSpendPremium(this.currentOptionCost))
		{
			PopupManager.CreateBuyMechanicPopup(this.currentOptionCost, data.raceCount, new Action(this.BuyMechanic));
			// Analytics counters rise when the popup opens, before the purchase is confirmed;
			// option 0 counts only paid picks but reports its event in both cases.
			switch (index)
			{
			case 0:
				if (this.currentOptionCost != 0)
				{
					AdditionalAnalyticsData.TotalMechanicBoosts1Bought++;
				}
				Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
				{
					{
						"mechanic_id_1",
						AdditionalAnalyticsData.TotalMechanicBoosts1Bought
					}
				});
				break;
			case 1:
				AdditionalAnalyticsData.TotalMechanicBoosts2Bought++;
				Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
				{
					{
						"mechanic_id_2",
						AdditionalAnalyticsData.TotalMechanicBoosts2Bought
					}
				});
				break;
			case 2:
				AdditionalAnalyticsData.TotalMechanicBoosts3Bought++;
				Analytics.ReportEvent("premium_boost", new Dictionary<string, object>
				{
					{
						"mechanic_id_3",
						AdditionalAnalyticsData.TotalMechanicBoosts3Bought
					}
				});
				break;
			}
		}
		else
		{
			PopupManager.CreateInsufficientGoldPopup("popup_mech_not_enough");
		}
		// Reset on every path so the button can be pressed again.
		this.buttons[index].clicked = false;
		yield break;
	}

	private void TryBuyingMechanic(int index)
	{
		base.StartCoroutine(this.TryBuy(index));
	}

	private void BuyMechanic()
	{
		MechanicHelpData mechanicHelpData = this.mechanicData.helpDatas[this.selectedMechanicOption];
		// Spends the cost stored by TryBuy, which is 0 in the tutorial case. Mechanic steps with a
		// numeric value from 1 to 39 complete the free-mechanic tutorial event and swap the
		// tutorial markers.
		if (PlayerData.TrySpendingPremium(this.currentOptionCost))
		{
			if (this.selectedMechanicOption == 0 && (int)TutorialManager.Instance.MechanicStep < 40 && (int)TutorialManager.Instance.MechanicStep > 0)
			{
				TutorialManager.Instance.TutorialEventCompleted(TutorialEvent.FreeMechanicUsed);
				MenuTutorialItems.instance.mechanicBuy.SetActive(false);
				MenuTutorialItems.instance.mechanicLeave.SetActive(true);
			}
			PlayerData.SetMechanicRaces(mechanicHelpData.raceCount);
			this.Refresh();
		}
		else
		{
			PopupManager.CreateInsufficientGoldPopup("popup_mech_not_enough");
		}
	}

	private void StoreInitialized()
	{
		this.tankUpgradePriceDisplay.SetText(StoreManager.GetPriceStringFor("ext_fuel"));
		this.unlimitedFuelPriceDisplay.SetText(StoreManager.GetPriceStringFor("unlimited_fuel"));
		// Unsubscribes itself, so it runs once for each subscription made in WillShow.
		StoreManager.Initd -= new Action(this.StoreInitialized);
	}

	private void MechanicHelp1Action()
	{
		this.TryBuyingMechanic(0);
	}

	private void MechanicHelp2Action()
	{
		this.TryBuyingMechanic(1);
	}

	private void MechanicHelp3Action()
	{
		this.TryBuyingMechanic(2);
	}

	/// <summary>
	/// Handler for PlayerData.FuelTankExtendedEvent; it refreshes the pane and then leaves it.
	/// </summary>
	private void UpgradeTankSuccess()
	{
		this.Refresh();
		MenuControl.instance.GoBack();
	}

	/// <summary>
	/// Handler for PlayerData.UnlimitedFuelBoughtEvent; it refreshes the pane and then leaves it.
	/// </summary>
	private void UnlimitedFuelBought()
	{
		this.Refresh();
		MenuControl.instance.GoBack();
	}

	private void FullRefillAction()
	{
		// Spends fullRefillCost in premium currency; on success it reports the refill counter,
		// refills the fuel and closes the pane, otherwise it shows the insufficient-funds popup.
		if (PlayerData.TrySpendingPremium(this.mechanicData.fullRefillCost))
		{
			AdditionalAnalyticsData.TotalRefillsBought++;
			Analytics.ReportEvent("premium_fuel", new Dictionary<string, object>
			{
				{
					"refills_total",
					AdditionalAnalyticsData.TotalRefillsBought
				}
			});
			PlayerData.RefillFuel();
			this.Refresh();
			MenuControl.instance.GoBack();
		}
		else
		{
			PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
		}
	}

	private IEnumerator WaitForUpgradeTankPopup()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		PopupManager.CreateNoNetPopup();
		yield break;
	}

	private void UpgradeTankAction()
	{
		// The purchase result comes back through FuelTankExtendedEvent to UpgradeTankSuccess;
		// offline, the no-network popup shows after the blur.
		if (Device.IsConnected())
		{
			StoreManager.PurchaseItem("ext_fuel");
		}
		else
		{
			base.StartCoroutine("WaitForUpgradeTankPopup");
		}
	}

	private IEnumerator WaitForUnlimitetTankPopup()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		PopupManager.CreateNoNetPopup();
		yield break;
	}

	private void UnlimitedTankAction()
	{
		// Same flow for unlimited fuel, which completes through UnlimitedFuelBought.
		if (Device.IsConnected())
		{
			StoreManager.PurchaseItem("unlimited_fuel");
		}
		else
		{
			base.StartCoroutine("WaitForUnlimitetTankPopup");
		}
	}

	private void FreeFuelAction()
	{
		// Refresh then swaps fuelGroup for freeFuelGroup.
		this.isFreeFuelChosen = true;
		this.Refresh();
	}

	private IEnumerator WaitForWatchAction()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		PopupManager.CreateNoVideoPopup();
		yield break;
	}

	private void WatchAction()
	{
		// Plays a ready rewarded video, or after the blur shows the no-video popup; no connection
		// check is made here.
		if (AdManagerExample.IsVideoAdReady())
		{
			AdManagerBase<AdManagerExample>.ShowRewardedVideo();
		}
		else
		{
			base.StartCoroutine("WaitForWatchAction");
		}
	}

	public override bool CanHide()
	{
		// The pane refuses to hide while the free-fuel subview is open; PrepareToHide clears the
		// flag, and Refresh then restores the normal fuel group.
		return !this.freeFuelGroup.activeSelf;
	}

	public override void PrepareToHide()
	{
		if (this.isFreeFuelChosen)
		{
			this.isFreeFuelChosen = false;
			this.Refresh();
		}
	}

	private void BackAction()
	{
		MenuControl.instance.GoBack();
	}

	private IEnumerator WaitForFollowOnTweeter()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		// Runs only after the blur screenshot reports canGo.
		SocialMedia.instance.FollowOnTwitter();
		yield break;
	}

	public void FollowOnTwitter()
	{
		// Started by a method-name string, so WaitForFollowOnTweeter must keep this name.
		base.StartCoroutine("WaitForFollowOnTweeter");
	}

	private IEnumerator WaitForTweet()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		SocialMedia.instance.TweetForFuel();
		yield break;
	}

	public void Tweet()
	{
		// Started by a method-name string, so WaitForTweet must keep this name; it calls
		// SocialMedia.instance.TweetForFuel after the blur.
		base.StartCoroutine("WaitForTweet");
	}
}
