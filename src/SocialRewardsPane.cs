/*
 * Drives a menu pane for trading fuel and power boosts with social-network friends and for showing
 * a daily reward. Before the pane shows, it picks the visible windows from the Facebook session
 * and network reachability. It then polls counts every five seconds and the daily timer every
 * second through InvokeRepeating, and WillHide cancels the same method names. Sending to selected
 * friends gathers the ReturnFavorPlayerBox children of the active return window, joins their ids
 * and hands them to SocialMedia.CreateRequest. The static instance is set in Awake and is used by
 * the static no-network popup.
 */
using System.Collections;
using System;
using Prime31;
using UnityEngine;

public class SocialRewardsPane : Pane {

	/// <summary>
	/// Set in Awake, so CreateNoNetPopup needs an Awake to have run; if several panes exist, the
	/// last one to wake is used.
	/// </summary>
	public static SocialRewardsPane instance;

	public SpritableTextMeshPro fuelIndicatorDisplay;					//reference to the gas count indicator
	public SpritableTextMeshPro powerBoostIndicatorDisplay;				//reference to the power boost count indicator
	public GameObject returnFavorWindow;								//the 'Return Favor' window
	public GameObject returnAskRequestsWindow;							//the 'Return Requests' window
	public GameObject playerBoxesParent;
	public GameObject playerBoxesAskParent;
	public PlayerBoxRoller playerBoxRoller;
	public PlayerBoxRoller playerBoxAskRoller;
	public GameObject sendWindowFb;										//Normal window
	public GameObject askWindowFb;										//Normal window
	public GameObject windowNoFb;										//No FB connected
	public GameObject windowMechanicGifts;								//Window unlocked with mechanics
	public GameObject returnFavourNoDonors;
	public GameObject returnFavourDonors;
	public GameObject returnAskNoRequesters;
	public GameObject returnAskRequesters;
	/// <summary>
	/// Refilled by CheckPlayerBoxes before every use, so it always reflects the boxes currently
	/// under the relevant parent.
	/// </summary>
	private ReturnFavorPlayerBox[] playerBoxes;

	public GameObject checkAllFuel;										//Check all fuel button
	public GameObject checkAllPowerBoost;								//Check all power boost button

	public GameObject checkAllAskFuel;									//Check all ask fuel button
	public GameObject checkAllAskPowerBoost;							//Check all ask power boost button

	public SpritableTextMeshPro timeUntilDailyEnd;

	public GameObject dailyToDo;
	public GameObject dailyCompleted;
	public SpritableTextMeshPro dailyRewardLabel;

	/// <summary>
	/// True only between opening and closing the ask window; the check-all methods read it to
	/// decide whether to clear the other reward's check-all toggle.
	/// </summary>
	private bool isReturnAsk = false;

	void BackAction() {
		MenuControl.instance.GoBack();
	}

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void Start() {
		
		InitDaily();
	}

	void OnEnable() {
							
		// Paired with the unsubscribe in OnDisable, so a disabled pane gets no login events.
		FacebookManager.sessionOpenedEvent += FbLoginSuccess;	
		// InitDaily runs both in Start and on every enable. It can only switch to the completed
		// view, so DailyReactivate is the only way back.
		InitDaily();
	}

	void OnDisable() {
		FacebookManager.sessionOpenedEvent -= FbLoginSuccess;
	}
							
	/// <summary>
	/// All four windows are hidden first, and the three connected windows come back only when the
	/// network is reachable. With no network after login, none of the four stays visible, including
	/// the not-connected window.
	/// </summary>
	void FbLoginSuccess() {
		windowNoFb.SetActive(false);
		sendWindowFb.SetActive(false);
		askWindowFb.SetActive(false);
		windowMechanicGifts.SetActive(false);
		
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			sendWindowFb.SetActive(true);
			askWindowFb.SetActive(true);
			windowMechanicGifts.SetActive(true);
		}
	}

	void FbNotLogged() {
		windowNoFb.SetActive(true);
		sendWindowFb.SetActive(false);
		askWindowFb.SetActive(false);
		windowMechanicGifts.SetActive(false);
	}

	void CheckFbStatus() {
		if(FacebookCombo.isSessionValid()) {
			FbLoginSuccess();
		}
		else {
			FbNotLogged();
		}
	}

	void InitDaily() {
		dailyRewardLabel.SetText((SocialMedia.instance.GetDailyCashAmount()).ToString());
		
		// A stored 1 marks the daily as done; a missing key reads as 0 and leaves the current view
		// untouched.
		int state = PlayerPrefs.GetInt("DAILY_STATE", 0);
		
		if(state == 1) {
			DailyCompleted();
		}
	}

	protected override void WillShow() {
		base.WillShow();
		CheckFbStatus();

		// Methods are named by string, so a rename that skips these lines silently stops the
		// refresh. A delay of 0 makes the first call happen at once.
		InvokeRepeating("RefreshFuelStatus", 0, 5);
		InvokeRepeating("RefreshPowerBoostStatus", 0, 5);
		InvokeRepeating("RefreshDonorsCount", 0, 5);
		InvokeRepeating("RefreshRequestersCount", 0, 5);

		InvokeRepeating("SetDailyTimer", 0, 1f);
		InvokeRepeating("InitDailyPane", 0, 1f);

		SocialMedia.dailyNotifCenterNotifOnce = true;
	}

	protected override void WillHide() {
		base.WillHide();
		
		// These names must match the ones started in WillShow, or that polling keeps running while
		// the pane is hidden.
		CancelInvoke("RefreshFuelStatus");
		CancelInvoke("RefreshPowerBoostStatus");
		CancelInvoke("RefreshDonorsCount");
		CancelInvoke("RefreshRequestersCount");

		CancelInvoke("SetDailyTimer");
		CancelInvoke("InitDailyPane");
	}

	public override bool CanHide() {
		// The pane refuses to hide while either return window is open; PrepareToHide closes them.
		return !returnFavorWindow.activeSelf && !returnAskRequestsWindow.activeSelf;
	}
	
	public override void PrepareToHide() {
		if(returnFavorWindow.activeSelf) { returnFavorWindow.SetActive(false); }
		if(returnAskRequestsWindow.activeSelf) { returnAskRequestsWindow.SetActive(false); }
	}

	void ConnectionState(string state) {
		// Only the exact string "false" reacts; any other state does nothing.
		if(state.Equals("false")) {
			CreateNoNetPopup();
			sendWindowFb.SetActive(false);
		}
	}
	
	private IEnumerator WaitForNoNetPopup() {
		BlurTexture.Instance.TakeScreenShot();
		
		// Polls once per frame until the blur screenshot reports ready, and only then shows the
		// popup.
		while(!BlurTexture.Instance.canGo) {
			yield return null;
		}
		CreateNoNetPopup();
	}

	public static void CreateNoNetPopup() {
		Popup noNetPopup = PopupManager.GetCleanPopup();
		// Both the popup's close callback and its OK button go to CloseNoInternetWindow, which
		// closes both return windows and steps the menu back.
		noNetPopup.Init(instance.CloseNoInternetWindow);
		noNetPopup.SetLabel("popup_no_net_label");
		noNetPopup.SetBody("popup_no_net");
		noNetPopup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, instance.CloseNoInternetWindow, true, "popup_ok"));
	}
	
	private void CloseNoInternetWindow() {
		returnFavorWindow.SetActive(false);
		returnAskRequestsWindow.SetActive(false);
		
		MenuControl.instance.GoBack();
	}

	void CheckPlayerBoxes() {
		// The ask parent is used only while the ask window is active; otherwise the favor parent
		// is scanned even if its window is closed.
		if(!returnAskRequestsWindow.activeSelf) {
			playerBoxes = playerBoxesParent.GetComponentsInChildren<ReturnFavorPlayerBox>();
		}
		else {
			playerBoxes = playerBoxesAskParent.GetComponentsInChildren<ReturnFavorPlayerBox>();
		}
	}

	/// <summary>
	/// Send fuel to the selected players.
	/// </summary>
	public void SendFuel() {
		CheckPlayerBoxes();

		if(playerBoxes != null && playerBoxes.Length > 0) {
			string playerIds = string.Empty;
			int requestsSend = 0;
			
			for(int i = 0; i < playerBoxes.Length; i++) {
				// A box counts when its checkbox is shown and its sent label is not. For ids a, b,
				// c with b already sent, this builds "a,c,", which is trimmed to "a,c" below.
				if(playerBoxes[i].sendFuelCheckbox.activeSelf && !playerBoxes[i].fuelSentTxt.activeSelf) {
					playerIds += playerBoxes[i].playerId + ",";
					requestsSend++;
				}
			}
			
			if(!string.IsNullOrEmpty(playerIds) && requestsSend > 0) {
				//remove last coma
				playerIds = playerIds.Substring(0, playerIds.Length - 1);
				// Records on ReturnFavorPlayerBox which reward the pending send is for: true here
				// and false in SendPowerBoost.
				ReturnFavorPlayerBox.isSendingfuel = true;

				SocialMedia.instance.CreateRequest(SocialMedia.RequestType.Send, SocialMedia.RewardType.Fuel, false, playerIds);
			}
		}
	}
	
	/// <summary>
	/// Send power boosts to the selected players.
	/// </summary>
	public void SendPowerBoost() {
		CheckPlayerBoxes();

		if(playerBoxes != null && playerBoxes.Length > 0) {
			string playerIds = string.Empty;
			int requestsSend = 0;
			
			for(int i = 0; i < playerBoxes.Length; i++) {
				if(playerBoxes[i].sendPowerBoostCheckbox.activeSelf && !playerBoxes[i].powerBoostSentTxt.activeSelf) {
					playerIds += playerBoxes[i].playerId + ",";
					requestsSend++;
				}
			}
			
			if(!string.IsNullOrEmpty(playerIds) && requestsSend > 0) {
				//remove last coma
				playerIds = playerIds.Substring(0, playerIds.Length - 1);
				ReturnFavorPlayerBox.isSendingfuel = false;

				SocialMedia.instance.CreateRequest(SocialMedia.RequestType.Send, SocialMedia.RewardType.PowerBoost, false, playerIds);
			}
		}
	}

	/// <summary>
	/// Send fuel.
	/// </summary>
	public void SendFuelSimple() {
		// Unlike SendFuel, the simple and ask variants pass no player ids to CreateRequest.
		SocialMedia.instance.CreateRequest(SocialMedia.RequestType.Send, SocialMedia.RewardType.Fuel, false);
	}
	
	/// <summary>
	/// Send power boosts.
	/// </summary>
	public void SendPowerBoostSimple() {
		SocialMedia.instance.CreateRequest(SocialMedia.RequestType.Send, SocialMedia.RewardType.PowerBoost, false);
	}

	/// <summary>
	/// Ask for fuel.
	/// </summary>
	public void AskFuel() {
		SocialMedia.instance.CreateRequest(SocialMedia.RequestType.AskFor, SocialMedia.RewardType.Fuel, false);
	}
	
	/// <summary>
	/// Ask for power boosts.
	/// </summary>
	public void AskPowerBoost() {
		SocialMedia.instance.CreateRequest(SocialMedia.RequestType.AskFor, SocialMedia.RewardType.PowerBoost, false);
	}

	/// <summary>
	/// Refresh the gas indicator.
	/// </summary>
	public void RefreshFuelStatus() {
		fuelIndicatorDisplay.SetText(SocialMedia.instance.GetFuelCount());
	}
	
	/// <summary>
	/// Refresh the  power boosts indicator.
	/// </summary>
	public void RefreshPowerBoostStatus() {
		powerBoostIndicatorDisplay.SetText(SocialMedia.instance.GetPowerBoostsCount());
	}
	
	/// <summary>
	/// Use fuel.
	/// </summary>
	public void UseFuel() {
		// Guarded so no fuel is granted at zero. One fuel goes to player data, one is consumed
		// through SocialMedia, and the display refreshes at once instead of waiting up to five
		// seconds for polling.
		if(SocialMedia.instance.GetFuelCountInt() > 0) {
			//add fuel to the garage
			PlayerData.AddFuel(1);
			
			SocialMedia.instance.UseFuel(true);
			RefreshFuelStatus();
		}
	}

	/// <summary>
	/// Use power boost.
	/// </summary>
	public void UsePowerBoost() {
		if(SocialMedia.instance.GetPowerBoostsCountInt() > 0) {
			//add mechanic race to the garage
			PlayerData.SetMechanicRaces(PlayerData.MechanicRaces + 1);
			
			SocialMedia.instance.UsePowerBoost(true);
			RefreshPowerBoostStatus();
			
			Refresh();
		}
	}

	/// <summary>
	/// Return fuel or power boost to friends that have sent it before.
	/// </summary>
	public void ReturnFavorAction() {
		returnFavorWindow.SetActive(true);
		// The trailing false marks favor returns; ReturnAskRequestsAction passes true with its own
		// parent and roller.
		SocialMedia.instance.InitReturnData(playerBoxesParent, playerBoxRoller, false);
	}

	void CloseReturnFavorAction() {
		returnFavorWindow.SetActive(false);
		
		// Clearing both toggles means the next opening starts with nothing marked as all selected.
		checkAllFuel.SetActive(false);
		checkAllPowerBoost.SetActive(false);
	}

	void ReturnAskRequestsAction() {
		isReturnAsk = true;

		returnAskRequestsWindow.SetActive(true);
		SocialMedia.instance.InitReturnData(playerBoxesAskParent, playerBoxAskRoller, true);
	}

	void CloseReturnAskRequestsAction() {
		isReturnAsk = false;

		returnAskRequestsWindow.SetActive(false);
		
		checkAllAskFuel.SetActive(false);
		checkAllAskPowerBoost.SetActive(false);
	}

	public void LoginToFb() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			// Only the email read permission is requested. Without network the popup comes from
			// PopupManager, not from this class.
			string[] readPermissions = new string[] { "email" };
			
			FacebookCombo.loginWithReadPermissions(readPermissions);
		}
		else {
			PopupManager.CreateNoNetPopup();
		}
	}

	/// <summary>
	/// Refreshs the donors count.
	/// </summary>
	void RefreshDonorsCount() {
		int donorsCount = SocialMedia.instance.GetDonorsCount();
		
		// Any count above zero shows the donors view; zero or less shows the empty view.
		if(donorsCount > 0) {
			returnFavourDonors.SetActive(true);
			returnFavourNoDonors.SetActive(false);
		}
		else {
			returnFavourDonors.SetActive(false);
			returnFavourNoDonors.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshs the requester count.
	/// </summary>
	void RefreshRequestersCount() {
		int requestersCount = SocialMedia.instance.GetRequestersCount();
		
		if(requestersCount > 0) {
			returnAskRequesters.SetActive(true);
			returnAskNoRequesters.SetActive(false);
		}
		else {
			returnAskRequesters.SetActive(false);
			returnAskNoRequesters.SetActive(true);
		}
	}
	
	/// <summary>
	/// Checks if all check boxes are selected.
	/// </summary>
	public void CheckIfAllCheckboxes(bool isFuel) {
		CheckPlayerBoxes();
		// This only turns a toggle on and never off. With no boxes the loop is skipped and
		// allSelected stays true, so the toggle turns on. It always targets the favor toggles,
		// even in the ask window.
		bool allSelected = true;

		if(isFuel) {
			for(int i = 0; i < playerBoxes.Length; i++) {
				if(!playerBoxes[i].sendFuelCheckbox.activeSelf) {
					allSelected = false;
					break;
				}
			}

			if(allSelected) {
				checkAllFuel.SetActive(true);
			}
		}
		else {
			for(int i = 0; i < playerBoxes.Length; i++) {
				if(!playerBoxes[i].sendPowerBoostCheckbox.activeSelf) {
					allSelected = false;
					break;
				}
			}
			
			if(allSelected) {
				checkAllPowerBoost.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Checks all fuel to be sent.
	/// </summary>
	void CheckAllFuelToSend() {
		CheckPlayerBoxes();
		
		GameObject checkAllObj = checkAllFuel;
		if(returnAskRequestsWindow.activeSelf) {
			checkAllObj = checkAllAskFuel;
		}
		
		for(int i = 0; i < playerBoxes.Length; i++) {
			// Each box is forced to the opposite of the current toggle before the toggle flips.
			// For example, with the toggle off, every box becomes checked and the toggle turns on.
			playerBoxes[i].ForceFuelCheck(!checkAllObj.activeSelf);
		}
		
		checkAllObj.SetActive(!checkAllObj.activeSelf);
		// Outside the ask window, selecting all fuel clears the power boost check-all toggle; the
		// ask window's toggles are left independent.
		if(!isReturnAsk) {
			checkAllPowerBoost.SetActive(false);
		}
	}
	
	/// <summary>
	/// Checks all power boost to be sent.
	/// </summary>
	void CheckAllPowerBoostToSend() {
		CheckPlayerBoxes();
		
		GameObject checkAllObj = checkAllPowerBoost;
		if(returnAskRequestsWindow.activeSelf) {
			checkAllObj = checkAllAskPowerBoost;
		}
		
		for(int i = 0; i < playerBoxes.Length; i++) {
			playerBoxes[i].ForcePowerBoostCheck(!checkAllObj.activeSelf);
		}
		
		checkAllObj.SetActive(!checkAllObj.activeSelf);
		if(!isReturnAsk) {
			// Mirrors CheckAllFuelToSend: outside the ask window, toggling all power boosts clears
			// the fuel check-all toggle.
			checkAllFuel.SetActive(false);
		}
	}

	void SetDailyTimer() {
		int secondsUntilDayEnd = SocialMedia.SecondsUntilDayEnd;
		
		TimeSpan ts = TimeSpan.FromSeconds(secondsUntilDayEnd);
        
		// Only hours, minutes and seconds are shown, so whole days drop out. For example, 3725
		// seconds gives 01:02:05, and 90000 seconds would show 01:00:00.
		string timeString = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
		timeUntilDailyEnd.SetText(timeString);
	}

	void InitDailyPane() {
		// Called once a second while the pane is shown, via the InvokeRepeating in WillShow.
		SocialMedia.instance.InitDaily();
	}

	public void DailyCompleted() {
		// DailyCompleted and DailyReactivate just swap which of the two daily objects is visible.
		dailyToDo.SetActive(false);
		dailyCompleted.SetActive(true);
	}

	public void DailyReactivate() {
		dailyToDo.SetActive(true);
		dailyCompleted.SetActive(false);
	}
}
