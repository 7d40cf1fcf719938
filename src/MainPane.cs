/*
 * Drives the main menu screen. On each show it sets the attention marks on the customize,
 * upgrades, dealer and daily buttons, then opens at most one startup prompt, checked in this
 * order: save conflict, one-time free fuel refill, fuel or daily notification prompt, and last the
 * starter pack offers. Most popups go through WaitForScreenShoot or a similar coroutine that takes
 * a blur screenshot through BlurTexture and waits for its canGo flag before showing anything.
 * While enabled, the pane polls two notification badges every second and listens for save
 * conflicts. Apart from ToggleButtonBarAction, none of the private methods named Action is called
 * within this class.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;

public class MainPane : Pane
{
	public GameObject dailyButton;
	
	public SpriteRenderer[] mapGlows;
	
	/// <summary>
	/// Glow that AnimateGlow is fading in; the tween callback writes its alpha to whichever sprite
	/// this points at.
	/// </summary>
	private SpriteRenderer currentMapGlow;
	
	public Transform buttonBar;
	
	public GameObject buttonBarItems;
	
	/// <summary>
	/// Resting local position of the bar, captured on the first ShowFinished; the toggle offsets
	/// from it.
	/// </summary>
	private Vector3 initialBarPos;
	private bool buttonBarInitialized;
	
	public GameObject customizeMark;
	public GameObject upgradesMark;
	public GameObject dealerMark;
	public GameObject dailyMark;
	
	private bool buttonBarVisible;
	
	public SocialPromotionWindow socialPromotionWindow;
	
	public StarterPackCountdownDisplay starterPackCountdown;
	
	public GameObject notifIcon;
	public GameObject freeCarMark;
	
	
	/// <summary>
	/// Set when the conflict popup opens; while true, ShowSaveConflictWindow does nothing.
	/// </summary>
	private bool isShowingSaveConflict = false;
	
	private IEnumerator WaitForScreenShoot(GameObject activePopup)
	{
		// The popup stays inactive while the screenshot is taken and returns only once BlurTexture
		// reports canGo, so the capture is made without it.
		activePopup.SetActive(false);
		BlurTexture.Instance.TakeScreenShot();
		while(!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		activePopup.SetActive(true);
	}
	
	protected override void WillHide ()
	{
		base.WillHide ();
	}
	
	protected override void WillShow ()
	{
		base.WillShow();
		
		PlayerCar currentPlayerCar = CarManager.Instance.CurrentPlayerCar;
		
		if (currentPlayerCar != null)
		{
			
			// The dealer mark also lights when the player owns no car in the tier that
			// ClampedUnlockedTier returns.
			bool hasPlayerCarInCurrentMaxTier = CarManager.Instance.GetPlayerCarCountForTier(RaceManager.Instance.ClampedUnlockedTier) > 0;
				
			customizeMark.SetActive(currentPlayerCar.NeedsCustomization());
			upgradesMark.SetActive(currentPlayerCar.HasAnyNewUpgrades());
			dealerMark.SetActive(CarManager.Instance.AnyNewCars() || !hasPlayerCarInCurrentMaxTier);
			dailyMark.SetActive(DailyManager.Instance.CanRace());
		}
		else
		{
			customizeMark.SetActive(false);
			upgradesMark.SetActive(false);
			dealerMark.SetActive(false);
			dailyMark.SetActive(false);
		}
		
		// Only the first matching branch runs, so a save conflict holds back every other startup
		// prompt.
		if(DistributedPrefs.SaveConflictExists())
		{
			ShowSaveConflictWindow();
		}
		else if(PlayerData.Fuel == 0 && !PromotionManager.Instance.FreeFuelRefillUsed)
		{

			// Marked as used before the popup opens, so the free refill is offered once even if
			// its button is never pressed.
			PromotionManager.Instance.MarkFreeFuelUsed();
			
			CharacterPopup cp = PopupManager.GetCleanCharPopup();
			cp.SetPic("agent");
			cp.SetBody("popup_free_refill");
				
            cp.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, () => {
				PlayerData.RefillFuel();
			}));
        }
		else if(PlayerData.Fuel == 0 && Notifications.CanAskForNotifs(Notifications.Place.Fuel))
		{
			MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Fuel);
		}
		else if(DailyManager.Instance.CooldownSeconds > 0 && Notifications.CanAskForNotifs(Notifications.Place.Daily))
		{
			MenuControl.instance.notifPromptWindow.ShowFor(Notifications.Place.Daily);
		}
		else
		{
			//SHOW STARTER PACK IF NO OTHER POPUPS
			bool preventStarter = false;
			// When the counter is 0 and a pack is active, a replacement is picked, announced and
			// the counter reset; with no active pack, a new one is requested and its window opens
			// after the blur screenshot if one became active.
			if(PromotionManager.Instance.starterPackPromptCounter == 0)
			{
				if(PromotionManager.Instance.HasStarterPackActive())
				{
					//pick new starter pack to go after this
					PromotionManager.Instance.GetNewStarterPack(false, true);
					
					
					CharacterPopup cp = PopupManager.GetCleanCharPopup();
					cp.Init(null);
					cp.SetBody("starter_pack_changed");
					cp.SetPic("seller");
					
					cp.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.starterPackWindow.ShowForCurrent));
					
					PromotionManager.Instance.ResetStarterPackCounter();
					
					preventStarter = true;
					
					StartCoroutine(WaitForScreenShoot(cp.gameObject));
				}
				else
				{
					//get new one to show
					PromotionManager.Instance.GetNewStarterPack(true, false);
					
					//now decide if need to show popup
					if(PromotionManager.Instance.HasStarterPackActive())
					{
						preventStarter = true;
						
						StartCoroutine("WaitForShowStarterPack");
					}
				}
			}
			
			// Runs only when the counter branch opened nothing. A pending new pack is announced
			// first; otherwise a pack with negative seconds left gets the last-chance popup.
			if(PromotionManager.Instance.HasStarterPackActive() && !preventStarter)//after queue
			{
				if(PromotionManager.Instance.HasNewStarterPackPending())
				{
					//display new window
					PromotionManager.Instance.MarkNewStarterPackShown();
					
					CharacterPopup cp = PopupManager.GetCleanCharPopup();
					cp.Init(null);
					cp.SetBody("starter_pack_changed");
					cp.SetPic("seller");
					
					cp.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.starterPackWindow.ShowForCurrent));
					StartCoroutine(WaitForScreenShoot(cp.gameObject));
				}
				else if(PromotionManager.Instance.SecondsUntilCurrentPackEnd < 0)
				{
					CharacterPopup cp = PopupManager.GetCleanCharPopup();
					cp.Init();
					cp.SetBody("starter_pack_last_chance_entry");
					cp.SetPic("seller");
					
					cp.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.starterPackWindow.ShowForCurrent));
					StartCoroutine(WaitForScreenShoot(cp.gameObject));
				}
			}
		}
		
		// The countdown badge follows whether a pack is active after all the changes above.
		if(PromotionManager.Instance.HasStarterPackActive())
		{
			starterPackCountdown.RefreshTime();
			starterPackCountdown.gameObject.SetActive(true);
			starterPackCountdown.GetComponent<StarterPackSprite>().Setup();
		}
		else
		{
			starterPackCountdown.gameObject.SetActive(false);
		}
		
		CheckSocialPromoStatus();
	}
	
	
	private void OnEnable(){
		// Both badges update at once and then every second. OnDisable cancels them and removes the
		// handler, so enabling again does not subscribe twice.
		InvokeRepeating("UpdateSocialNotifStatus", 0, 1.0f);
		InvokeRepeating("UpdateFreeCarNotifStatus", 0, 1.0f);
    	DistributedPrefs.SaveConflictEvent += ShowSaveConflictWindow;
	}
	
	private void OnDisable(){
		CancelInvoke("UpdateSocialNotifStatus");
		CancelInvoke("UpdateFreeCarNotifStatus");
		DistributedPrefs.SaveConflictEvent -= ShowSaveConflictWindow;
	}
	
	protected override void ShowFinished ()
	{
		base.ShowFinished ();
		
		// Captured only once, so a position already moved by the toggle is never taken as the
		// resting one.
		if (!buttonBarInitialized)
		{
			initialBarPos = buttonBar.localPosition;
			buttonBarInitialized = true;
		}
	}
	
	protected override void HideFinished ()
	{
		base.HideFinished ();
		
		// Collapses an open bar on hide, so the pane reopens with it closed.
		if (buttonBarVisible)
		{
			ToggleButtonBarAction();	
		}
	}
	private IEnumerator WaitForShowStarterPack()
	{
		BlurTexture.Instance.TakeScreenShot();
		while(!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		MenuControl.instance.starterPackWindow.ShowForCurrent();
	}
	private void ShowCurrentStarterPack()
	{
		// Marks that the starter pack was opened by hand before its window is shown.
		GameSessionInfo.manuallyEnteredIntoStarter = true;
		StartCoroutine("WaitForShowStarterPack");
	}
	
	private void ShowSaveConflictWindow(){
		
		// Needs a conflict and no conflict popup already shown.
		if(DistributedPrefs.SaveConflictExists() && !isShowingSaveConflict)
		{
			isShowingSaveConflict = true;
			//load this stuff and make a popup to decide
			Dictionary<string, object> inData = JsonMapper.ToObject<Dictionary<string, object>>(DistributedPrefs.pendingSave);
			if(inData.ContainsKey("Main")){
				Dictionary<string, object> mainData = (inData["Main"] as Dictionary<string, object>);
				if (mainData != null)
				{
					int foundPlayerLevel = 1;
					int foundTotalRaces = 0;
					int tempVal = 1;
					// Values count only when stored as strings: "12" gives 12, a missing
					// playerlevel stays 1, a missing totalraces stays 0, and a value that is
					// unparsable or not a string gives 1 for either field.
					if(mainData.ContainsKey("playerlevel")){
						if(int.TryParse(mainData["playerlevel"] as string, out tempVal)){
							foundPlayerLevel = tempVal;
						}else{
							foundPlayerLevel = 1;
						}
					}
					if(mainData.ContainsKey("totalraces")){
						if(int.TryParse(mainData["totalraces"] as string, out tempVal)){
							foundTotalRaces = tempVal;
						}else{
							foundTotalRaces = 1;
						}
					}
					Popup popup = PopupManager.GetCleanPopup();
					popup.Init();
					popup.HideLabel();
					popup.SetBodyExplicit("We have detected a stored level " + foundPlayerLevel + " save with " + foundTotalRaces + " races. " +
						"Do you want to load this save? Note: your current progress on this device will be overwritten");
					// No keeps this device's data by clearing the conflict and saving the current
					// state; Yes calls OverwriteCurrentSave.
					popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Grey, () => {
						DistributedPrefs.ClearSaveConflict();
						DistributedPrefs.Save();									  
					}, true, "popup_no"), 
						new PopupButtonParams(PopupButton.Variant.Orange, OverwriteCurrentSave, true, "popup_yes"));
			
					StartCoroutine(WaitForScreenShoot(popup.gameObject));
				}
			}
		}
	}
	private void OverwriteCurrentSave(){
		// pendingSave is loaded before ClearSaveConflict runs; the current scene is then reloaded
		// so the game restarts from the loaded data.
		SaveManager.Instance.ForceLoadFromString(DistributedPrefs.pendingSave);
		DistributedPrefs.ClearSaveConflict();
		Global.ForceReload(false);
		PopupManager.ClearAll();

		Application.LoadLevel(Application.loadedLevelName);
	}
	
	
	private void ToggleSocialPromoWindowAction()
	{
		Popup popup = PopupManager.GetCleanPopup();
		
		popup.Init();
		
		// Explicit text is set first, then the label and body displays get localization ids and
		// are refreshed.
		popup.SetLabelExplicit("Get the free car functionality");
		popup.labelDisplay.id = "free_boat_desc";
		popup.labelDisplay.Refresh();
		
		popup.SetBodyExplicit("Players can get free car after collecting 3 keys through Facebook from their friends.");
		popup.bodyDisplay.id = "free_boat_info";
		popup.bodyDisplay.Refresh();
		
		popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null));
		
		StartCoroutine(WaitForScreenShoot(popup.gameObject));
	}
	
	private void ToggleButtonBarAction ()
	{
		buttonBarVisible = !buttonBarVisible;
		
		// Open puts the bar 121 units right of its resting x; closed returns it exactly there.
		TransformExtensions.SetLocalPositionX(buttonBar, buttonBarVisible ? initialBarPos.x + 121 : initialBarPos.x);
		buttonBarItems.SetActive(buttonBarVisible);
	}
	
	private IEnumerator StartSocialRewardsAction()
	{

		BlurTexture.Instance.TakeScreenShot();
		// Waits one frame after the screenshot, not for canGo, before opening the pane.
		yield return null;

		MenuControl.instance.ShowPane(PaneType.SocialRewards, true);
	}
	
	private void SocialRewardsAction()
	{
		StartCoroutine("StartSocialRewardsAction");
	}
	
	private void OptionsAction()
	{
		MenuControl.instance.ShowOptions ();
	}
	
	private void ShowGameCenter(){
		GameServices.AuthenticatePlayer();		
	}
	
	private IEnumerator WaitForLeaderboards()
	{	
		// Offline, a no-network popup follows the blur screenshot instead of the leaderboards;
		// online, they open at once with no screenshot.
		if(!ConnectChecker.GetInstance.Connected())
		{
			BlurTexture.Instance.TakeScreenShot();
			while(!BlurTexture.Instance.canGo)
			{
				yield return null;
			}
			Popup popup = PopupManager.GetCleanPopup();
			popup.Init();
			popup.SetLabel("popup_no_net_label");
			popup.SetBody("popup_no_net");
			popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null));
		}
		else
		{
			MenuControl.instance.ShowLeaderboards();
		}
		yield return null;
	}
	
	
	
	private void LeaderboardsAction()
	{
		StartCoroutine("WaitForLeaderboards");
	}

	private IEnumerator WaitForAchievments()
	{
		// Same flow as WaitForLeaderboards, for achievements.
		if(!ConnectChecker.GetInstance.Connected())
		{
			BlurTexture.Instance.TakeScreenShot();
			while(!BlurTexture.Instance.canGo)
			{
				yield return null;
			}
			Popup popup = PopupManager.GetCleanPopup();
			popup.Init();
			popup.SetLabel("popup_no_net_label");
			popup.SetBody("popup_no_net");
			popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null));
		}
		else
		{
			MenuControl.instance.ShowAchievements();
		}
		yield return null;
	}
	
	private void AchievementsAction()
	{
		StartCoroutine("WaitForAchievments");
	}

	private void ProfileAction()
	{
		MenuControl.instance.ShowPane(PaneType.Profile, true);
	}

	private void DailyAction ()
	{
		MenuControl.instance.ShowPane(PaneType.Daily, true);
	}
	
	private void DealerAction ()
	{
		MenuControl.instance.ShowDealerFromMain();
    }

    private void UpgradesAction ()
	{
		MenuControl.instance.ShowPane(PaneType.Upgrades, true);
	}
	
	private void GarageAction ()
	{
		MenuControl.instance.ShowPane(PaneType.Garage, true);
	}
	
	private void CustomizeAction()
	{
		MenuControl.instance.ShowPane(PaneType.Customize, true);
	}
	
	private IEnumerator WaitForTutorialPopup()
	{
		BlurTexture.Instance.TakeScreenShot();
		while(!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		// In the first session, the zone-race or influence-race tutorial steps each log one
		// pending analytics event with a count of 1; the map opens in every case.
		if(GameSessionInfo.IsFirst())
		{
			if(TutorialManager.Instance.Step == TutorialStep.ZoneRace
			|| TutorialManager.Instance.Step == TutorialStep.ZoneRaceExplained)
			{
				string eventName = "1st_session_street";
				Dictionary<string, object> analyticsData = new Dictionary<string, object>();
				analyticsData.Add("racemap_click_street", (int)1);
				Analytics.AddPendingEvent(eventName, analyticsData);
			}
			else if(TutorialManager.Instance.Step == TutorialStep.InfluenceRace
			|| TutorialManager.Instance.Step == TutorialStep.InfluenceRaceExplained)
			{
				string eventName = "1st_session_ranking";
				Dictionary<string, object> analyticsData = new Dictionary<string, object>();
				analyticsData.Add("racemap_click_ranking", (int)1);
				Analytics.AddPendingEvent(eventName, analyticsData);
			}
		}
		
		MenuControl.instance.ShowPane(PaneType.Map, true);
	}
	
	private void PlayAction ()
	{
		StartCoroutine("WaitForTutorialPopup");
	}
	
	private void AnimateGlow(int index)
	{
		currentMapGlow = mapGlows[index];
		
		// Fades the glow's alpha from 0 to 0.5 over 0.5 seconds with an OutQuad ease, through
		// ChangeCurrentGlowAlpha.
		DOTween.To(ChangeCurrentGlowAlpha, 0, 0.5f, 0.5f).SetEase(Ease.OutQuad);
	}
	
	private void ChangeCurrentGlowAlpha (float alpha)
	{	
		currentMapGlow.SetSpriteAlpha(alpha);
	}
	
	
	private void CheckSocialPromoStatus ()
	{
	}
	
	
	
	
	
	/// <summary>
	/// Polled every second from OnEnable, like UpdateFreeCarNotifStatus.
	/// </summary>
	public void UpdateSocialNotifStatus(){
		notifIcon.SetActive(SocialMedia.instance.IsNewNotificationCenterNotif());
	}
	public void UpdateFreeCarNotifStatus(){
		freeCarMark.SetActive(SocialMedia.instance.IsNewFreeCarNotif());
	}
}
