/*
 * Drives the post-race results screen. When shown, it takes Race.current and starts a timed
 * coroutine that reveals the player's result, then the opponent's, then the reward animation.
 * Meanwhile it commits the race's rewards, profile stats and analytics, and ShowResults'
 * shownResults flag keeps that to once per pane instance. SkipAction is the common finishing step,
 * whether the sequence ends on its own, the player skips, or the pane is asked to hide. It
 * completes tweens, shows the best-time badge, rolls out follow-up popups and refreshes the top
 * bar, each guarded by a flag so it runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ResultsPane : Pane {
	public Race race;
	
	public ResultsRacerInfo playerDisplay;
	
	public ResultsRacerInfo opponentDisplay;
	
	public ResultsRewards rewardDisplays;
	
	public GameObject newBest;
	
	public GameObject skipCollider;
	
	public TextMesh totalCashDisplay;
	public TextMesh totalPremiumDisplay;
	public GameObject totalPremiumGroup;
	
	public GameObject restartButton;
	
	/// <summary>
	/// Set from ProfileData.RaceCompleted in ShowResults; it stays false for Daily and Tutorial
	/// races, so ShowBest never shows the new-best badge for them.
	/// </summary>
	private bool isPlayerBest;
	
	public Transform bottomBar;
	
	public ResultsButtonGroup buttons;
	
	public Animation rewardAnim;
	
	/// <summary>
	/// Extra delay in seconds, added after the opponent panel's animation clip length, before the
	/// reward animation starts.
	/// </summary>
	public float timeOffshowOpponentResult;
	
	/// <summary>
	/// Each flag records that its step already ran, so SkipAction does not repeat ShowBest,
	/// RollOutPopups or RefreshTopBarVals.
	/// </summary>
	bool bestShown;
	bool popupsRolled;
	bool topBarRefreshed;
	
	/// <summary>
	/// shownResults makes ShowResults a once-only step for this instance. shownRankingWindow stops
	/// RollOutPopups from reopening the ranking window when RankingWindowClosed calls it again.
	/// skippedAlready makes SkipAction run once and ends the result coroutine early.
	/// </summary>
	bool shownResults;
	bool shownRankingWindow;
	bool skippedAlready;
	/// <summary>
	/// The flag is static, so it spans every ResultsPane. ShareAction returns early while it is
	/// true, and WillShow resets it to false on each show.
	/// </summary>
	public static void SetShared(bool value){
		shared = value;
	}
	
	static bool shared = false;
	protected override void WillShow () {
		base.WillShow();
		
		if(!shownResults){
			ShowResults();
		}
		shared = false;
		
		
		
		// Paired with the unsubscribes in WillHide and WillDestroy; the three must stay balanced
		// or the callback fires on a hidden or destroyed pane.
		PlayerData.FuelTankExtendedEvent += FuelTankExtendedCallback;
		
		// Input stays blocked while the intro animation runs; ShowFinished, BottomBarWillAppear and
		// SkipAction lift it once the skip collider is gone.
		MenuControl.InputSuppressed = true;
		
	}
	
	protected override void ShowFinished () {
		base.ShowFinished ();
		// Input stays suppressed only while the skip collider is still active, that is, until
		// BottomBarWillAppear or SkipAction has run.
		MenuControl.InputSuppressed = skipCollider.activeSelf;
	}
	
	/// <summary>
	/// Undoes race-specific state: hides the 3D viewer, removes this pane from MenuControl and
	/// restores any temporary upgrades. Clearing Race.current last means later code no longer sees
	/// the finished race.
	/// </summary>
	protected override void WillHide () {
		base.WillHide ();
		resultBoatViewer.Hide();
		MenuControl.instance.RemovePane(type);
		PlayerData.FuelTankExtendedEvent -= FuelTankExtendedCallback;
		
		// A non-null preRacePlayerUpgrades means the race ran with swapped-in upgrades; restoring
		// them and resetting the info bar's car brings back the player's own setup.
		if(CarManager.Instance.preRacePlayerUpgrades != null){
			CarManager.Instance.RestorePreRaceUpgrades();
			Menu.PlayerInfo.InfoBar.instance.ResetCar();
		}
		
		Race.current = null;
	}
	
	/// <summary>
	/// Leaving is blocked while the skip collider is active. PrepareToHide runs SkipAction, which
	/// deactivates the collider, after which this returns true.
	/// </summary>
	public override bool CanHide () {
		return !skipCollider.activeSelf;
	}
	
	public override void PrepareToHide () {
		SkipAction();
	}
	
	/// <summary>
	/// Reveal timeline: a 1 s pause (skipped after a boss race), the player panel, 0.5 s, the
	/// opponent panel, then the opponent clip length plus timeOffshowOpponentResult, then the
	/// reward animation. With a 1.2 s clip and a 0.3 s offset, rewards start 1 + 0.5 + 1.5 = 3 s
	/// after show. The skippedAlready checks stop the coroutine if a skip happened during a wait,
	/// so panels hidden by SkipAction are not refilled.
	/// </summary>
	IEnumerator ShowResultAnim(){
		if(!BossEmblem.Instance.fromBossRace){
			yield return new WaitForSeconds(1);
		}

		FillPlayerResult();
		
		yield return new WaitForSeconds(0.5f);
		
		if(skippedAlready){
			yield break;
		}
		
		FillOpponentResult();
		
		yield return new WaitForSeconds(opponentDisplay.GetComponent<Animation>().clip.length + timeOffshowOpponentResult);
		
		if(skippedAlready){
			yield break;
		}
		
		
		rewardAnim.Play();
		
		yield return new WaitForSeconds(rewardAnim.clip.length);
		
		// A natural end reaches the same finishing step as a manual skip.
		SkipAction();
	}
	
	/// <summary>
	/// Reads Race.current, so it must run while the finished race is still current; WillHide clears
	/// it. Besides starting the visuals, it credits rewards to PlayerData and ProfileData, updates
	/// session and profile counters, sets up the buttons, schedules the best badge and sends
	/// analytics.
	/// </summary>
	public void ShowResults(){
		
		race = Race.current;
		resultBoatViewer.gameObject.SetActive(true);
		resultBoatViewer.Show(race);

		StartCoroutine(ShowResultAnim());
	
		// The win bonus flag is true only for a won non-Daily race; the decal cash passed to
		// SetAnimated below uses the same condition.
		Reward reward = race.GetTotalReward(race.HasPlayerWon() && race.RaceVariant != RaceVariant.Daily );
		
		
		
		rewardDisplays.SetAnimated(race.GetBaseReward().Cash, race.GetIdealShiftReward().Cash, race.GetIdealStartReward().Cash, 
			race.HasPlayerWon() && race.RaceVariant != RaceVariant.Daily ? race.GetDecalReward().Cash : 0,
			reward.PremiumCurrency , 5.5f ); 
		// Best times and car wins are recorded only outside Daily and Tutorial races.
		// RaceCompleted's return value decides whether the new-best badge will show.
		if(race.RaceVariant != RaceVariant.Daily && race.RaceVariant != RaceVariant.Tutorial ){
			string playerCarId = CarManager.Instance.CurrentPlayerCarId;
			isPlayerBest = ProfileData.RaceCompleted (race.raceData.distance, race.playerResult.timeMillis,race.raceData.Tier, playerCarId);
			if(race.HasPlayerWon()){
				ProfileData.RaceWonWithCar(playerCarId);
			}
		}
		// The badge starts hidden and is revealed by ShowBest, either after the 4 s delay or from
		// SkipAction.
		newBest.SetActive(false);
		
		
		PlayerData.AddReward(reward, false);
		
		GameSessionInfo.RaceCompleted(race.raceData, race.HasPlayerWon());
		
		ProfileData.AddShifts(race.playerResult.earlyShifts, race.playerResult.perfectShifts, race.playerResult.lateShifts);
		
		if(race.isPlayerBoosted){
			ProfileData.AddPowerBoost();
		}
		
		ProfileData.AddReward(reward);
		
		// The unlocked-tier button layout is used while a demo tier is pending, or while the
		// tutorial is unfinished and before its BossRaceLost step. Otherwise the layout comes from
		// the win flag, the variant and both finish times.
		if(RaceManager.Instance.GetLowestPendingDemoTier() != null || (!TutorialManager.Instance.IsDone () && !TutorialManager.Instance.StepIsDone(TutorialStep.BossRaceLost))){
			buttons.SetForUnlockedTier();
		}
		else{
			buttons.SetFor(race.HasPlayerWon(), race.RaceVariant, race.playerResult.timeMillis, race.opponentResult.timeMillis);
		}
		
		// If SkipAction runs before this delay ends, bestShown is still false, so SkipAction calls
		// ShowBest itself.
		this.Invoke(ShowBest, 4f);
		
		// Only Progressable and Boss races are reported; ReportResultToAnalytics treats every
		// non-Progressable race it receives as a boss race.
		if(race.RaceVariant == RaceVariant.Progressable || race.RaceVariant == RaceVariant.Boss){
			ReportResultToAnalytics();
		}
		
		shownResults = true;
	}

	void ShowBest(){
		bestShown = true;
		newBest.SetActive(isPlayerBest);
	}
	
	/// <summary>
	/// Drops the skip collider and the input block, so CanHide returns true from here on. The woosh
	/// sound follows 0.3 s later.
	/// </summary>
	void BottomBarWillAppear(){
		
		this.Invoke(PlayBottomBarSound, 0.3f);
		
		skipCollider.SetActive(false);
		MenuControl.InputSuppressed = false;
		
	}
	
	void PlayBottomBarSound(){
		MenuAudio.instance.PlayWoosh2();
	}

	/// <summary>
	/// Button callback set in WaitToShowRanking. Because shownRankingWindow is already true, the
	/// second RollOutPopups pass skips the ranking branch and falls through to the later popups.
	/// </summary>
	void RankingWindowClosed(){
		
		RollOutPopups();
		
	}


	/// <summary>
	/// Takes the blur screenshot while the popup is still inactive, polls each frame until
	/// BlurTexture reports canGo, then activates the popup.
	/// </summary>
	IEnumerator WaitForScreenShoot (Popup popup) {
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		popup.SetActive(true); 
	}

	/// <summary>
	/// Same blur wait as WaitForScreenShoot, then opens the ranking window for the race's tier and
	/// animates it toward the next position. It is started by name in RollOutPopups, so renaming it
	/// breaks that StartCoroutine string call.
	/// </summary>
	IEnumerator WaitToShowRanking(){
		
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		
		RankingWindow window = MenuControl.instance.rankingWindow;
		window.Show();
		
		window.SetForTier (race.raceData.Tier,true);
		window.AnimateForNext( race.raceData.Tier);
		window.SetButtonAction(RankingWindowClosed);
		
		shownRankingWindow = true;
	}
	
	/// <summary>
	/// Shows at most one follow-up per call, checked in priority order: pending boss car, Daily
	/// redirect, ranking window after a won Progressable race. Only once the tutorial is done come
	/// the decal prompt, the upgrade suggestion, the mechanic suggestion, and finally pending level
	/// awards. With the tutorial unfinished and no earlier case matching, nothing happens.
	/// </summary>
	void RollOutPopups(){
		popupsRolled = true;
		PromotionManager promotionManager = PromotionManager.Instance;
		
		if(promotionManager.PendingBossCarTier != null){
			CharacterPopup popup = PopupManager.GetCleanCharPopup();
			popup.Init(null);
			
			popup.SetPic("seller");
			popup.SetLabel("popup_boss_hello_label");
			popup.SetBody("popup_boss_car_intro");
			popup.SetButtons( 
				new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowPendingBossCar, true, "popup_sure") );

			popup.SetActive(false);
			StartCoroutine(WaitForScreenShoot(popup));
		}
		else if(race.RaceVariant == RaceVariant.Daily){
			// A Daily race sends the menu to the Daily pane next; a win also primes that pane's
			// animation.
			MenuControl.instance.forceNextPane = PaneType.Daily;
			
			if(race.HasPlayerWon()){
				MenuControl.instance.dailyPane.SetForAnimation();
			}
		}
		else if(!shownRankingWindow && race.RaceVariant == RaceVariant.Progressable && race.HasPlayerWon()){
			StartCoroutine("WaitToShowRanking");
		}
		else if(TutorialManager.Instance.IsDone()){
			PlayerCar playerCar = CarManager.Instance.CurrentPlayerCar;
			
			// The counter is post-decremented and only touched when the earlier conditions hold.
			// Starting at 4, the checks see 4, 3, 2, 1 and then 0, so the prompt fires on the
			// fifth qualifying result and the counter is reset to 4.
			if(playerCar.NeedsCustomization() && race.RaceVariant != RaceVariant.Daily && playerCar.decalPromptCounter-- <= 0){
				playerCar.decalPromptCounter = 4;
				
				CharacterPopup popup = PopupManager.GetCleanCharPopup();
				popup.Init(null);
				
				popup.SetPic("agent");
				popup.SetLabel("popup_boss_hello_label");
				popup.SetBody("popup_get_decal");
				popup.SetButtons( 
					new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
					new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowCustomize, true, "popup_sure") );
				
				popup.SetActive(false);
				StartCoroutine(WaitForScreenShoot(popup));
			}
			else if(!PlayerData.IsLevelPending() && !race.HasPlayerWon() && GameSessionInfo.timesLostLastRace % 3 == 0 
				&& !CarManager.Instance.CurrentPlayerCar.IsUpgradedToMax() && race.RaceVariant != RaceVariant.Modified && race.RaceVariant != RaceVariant.Daily){
				CharacterPopup popup = PopupManager.GetCleanCharPopup();
				popup.Init(null);
				
				popup.SetPic("agent");
				popup.SetLabel("popup_boss_hello_label");
				popup.SetBody("popup_consecutive_losses");
				popup.SetButtons( 
					new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
					new PopupButtonParams(PopupButton.Variant.Orange, MenuControl.instance.ShowUpgrades, true, "popup_sure") );
				
				popup.SetActive(false);
				StartCoroutine(WaitForScreenShoot(popup));
			}
			else if(!PlayerData.IsLevelPending() && !race.HasPlayerWon() && GameSessionInfo.timesLostLastRace % 2 == 0 
				&& RaceManager.Instance.CalcRelativeDifficultyByTime(race.raceData.Tier, race.raceData.targetTime, race.playerCarParams.GetSimTime(false, false)) != RaceDifficulty.Impossible){
				CharacterPopup popup = PopupManager.GetCleanCharPopup();
				popup.Init(GoToSpecialPromotion);
				
				popup.SetPic("mechanic");
				popup.SetLabel("popup_boss_hello_label");
				popup.SetBody("popup_losses_mechanic");
				popup.SetButtons( 
					new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
					new PopupButtonParams(PopupButton.Variant.Orange, MechanicAction, true, "popup_ok") );
				
				popup.SetActive(false);
				StartCoroutine(WaitForScreenShoot(popup));
			}
			else {
				CheckForLevels();
			}
		}
	}
	
	void CheckForLevels(){
		MenuControl.instance.AwardPendingLevels();
	}
	
	/// <summary>
	/// Reached through SkipAction; the flag keeps the PlayerData refresh to once.
	/// </summary>
	void RefreshTopBarVals(){
		topBarRefreshed = true;
		PlayerData.Refresh();
	}
	
	void FillPlayerResult(){
		playerDisplay.SetActive(true);

		MenuAudio.instance.PlayWoosh1();
		Race.Result playerResult = race.playerResult;
		
		CarData carData = CarManager.Instance.GetCar(race.playerCarParams.id);
		
		// For Daily races the shown car name comes from the race data's carNameOverride, which
		// relies on Daily races carrying DailyRaceData.
		string carName = race.RaceVariant == RaceVariant.Daily ? ((DailyRaceData)race.raceData).carNameOverride : carData.displayName;
		
		playerDisplay.SetRacer(PlayerData.Name,carName, race.playerCarParams.Rating, carData.tier);
		if(race.RaceVariant == RaceVariant.Daily){
			playerDisplay.SetPolice();
		}

		playerDisplay.SetRaceResult(race.HasPlayerWon(), playerResult.timeMillis, 
						playerResult.finishSpeed, playerResult.timeTo60Millis, playerResult.timeTo100Millis);
		playerDisplay.SetResultTitle(race.HasPlayerWon());
		// Both fill methods pass 2 for the winner's panel and 3 for the loser's.
		playerDisplay.StartAnimation(race.HasPlayerWon() ? 2f : 3f);
	}
	
	void FillOpponentResult(){
		// Without an opponent the panel is hidden. Its win flag and result title are the inverse
		// of the player's.
		if(race.opponent != null){
			opponentDisplay.SetActive(true);
			
			Race.Result opponentResult = race.opponentResult;
			
			CarData carData = CarManager.Instance.GetCar(race.opponent.carParams.id);
			
			
			opponentDisplay.SetRacer(race.opponent.Name,carData.displayName, race.opponent.rating, carData.tier);
			if(race.RaceVariant == RaceVariant.Daily){
				opponentDisplay.SetCriminal(((DailyRaceData)race.raceData).criminalPicIndex);
			}
			else if( race.RaceVariant == RaceVariant.Boss){
				// Boss picture: the race's own picIdOverride if set, otherwise the map picture of
				// the tier's boss race group.
				string picOverride = ((BossRaceData)race.raceData).picIdOverride;
				
				if( string.IsNullOrEmpty( picOverride) ){
					BossRaceGroup bossRaceGroupData = RaceManager.Instance.GetTierData( race.raceData.Tier ).bossRaceGroup;
					picOverride = bossRaceGroupData.mapPicId;
				}
				opponentDisplay.SetBoss( MenuSprites.Instance.GetMapSprite( picOverride ) );
			}
			
			opponentDisplay.SetRaceResult(!race.HasPlayerWon(), opponentResult.timeMillis, 
							opponentResult.finishSpeed, opponentResult.timeTo60Millis, opponentResult.timeTo100Millis);
			opponentDisplay.StartAnimation(race.HasPlayerWon() ? 3f : 2f);
			
			if(race.HasPlayerWon()){
				opponentDisplay.SetResultTitle(false);
			}
			else{
				opponentDisplay.SetResultTitle(true);	
			}
		}
		else{
			opponentDisplay.SetActive(false);
		}
	}
	
	void OpponentWillHide(){
		
		MenuAudio.instance.PlaySwish();
	
	}
	
	
	public override void Refresh () {
		base.Refresh();
	
	}

	
	
	#region buttons



	/// <summary>
	/// Puts the dealer pane into special-promotion mode before navigating back to CarShop, so that
	/// pane opens in that mode.
	/// </summary>
	private void GoToSpecialPromotion(){
		MenuControl.instance.dealerPane.SetForSpecialPromo();
		MenuControl.instance.GoBackTo(PaneType.CarShop);
	}


	/// <summary>
	/// Runs once. It shows the rewards panel, hides the opponent panel, completes all running
	/// DOTween tweens (not only this pane's), jumps the reward count-up to its end and cancels this
	/// component's pending Invoke calls. It then runs whichever of ShowBest, RollOutPopups and
	/// RefreshTopBarVals has not run yet. Last, it drops the skip collider and the input block, so
	/// CanHide allows leaving.
	/// </summary>
	void SkipAction(){
		if(skippedAlready){
			return;
		}

		skippedAlready = true;
		rewardDisplays.SetActive(true);
		opponentDisplay.SetActive(false);
	
		DOTween.CompleteAll();
		rewardDisplays.ForceFinish();
		CancelInvoke();

		if(!bestShown){
			ShowBest();
		}
		
		if(!popupsRolled){
			RollOutPopups();
		}
		
		if(!topBarRefreshed){
			RefreshTopBarVals();
		}
		
		skipCollider.SetActive(false);
		MenuControl.InputSuppressed = false;
	}

	void RestartAction(){
		// Ignored while the loader suppresses input; otherwise it replays the same race data.
		if(MenuControl.InputSuppressedByLoader){
			return;
		}
		BossEmblem.Instance.canGo = true;
		MenuControl.instance.GoRace( race.raceData);
	}

	/// <summary>
	/// Without a connection it shows the no-network popup and stops; while the static shared flag
	/// is set it does nothing. Share parameters are the opponent name, the player's position in the
	/// tier for this variant, the localized race name and the tier label. For Daily races, the tier
	/// label uses the car name override instead of the tier number.
	/// </summary>
	void ShareAction(){
		if(!ConnectChecker.GetInstance.Connected()){
			Popup popup = PopupManager.GetCleanPopup();
			popup.Init(null);
			
			popup.SetLabel("popup_no_net_label");
			popup.SetBody("popup_no_net");
			popup.SetButtons( 
				new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok")
			);
			return;
		}
		if(shared)
			return;
		RaceData currentRaceData = race.raceData;
		string tierNameParam = currentRaceData.Variant == RaceVariant.Daily ? ((DailyRaceData)currentRaceData).carNameOverride : race.raceData.Tier.ToString() ;
		
		int selectedPlayerPos = RaceManager.Instance.GetTierData(race.raceData.Tier).GetPositionInRace(currentRaceData.Variant);
		
		string[] paramsArray = new string[]{currentRaceData.opponent.Name, selectedPlayerPos.ToString(), StringManager.Get(race.raceData.NameId), string.Format(StringManager.Get("tier_label"),tierNameParam)};
		string silver = "0";
		string gold = "500";
		ShareList.UpdateShareParameters(ShareList.ShareName.RaceWon, null, paramsArray, silver, gold);
		SocialMedia.TryShare(ShareList.shares[ShareList.ShareName.RaceWon], SocialMedia.Share.ShareType.Facebook);
	}

	void ProfileAction(){
		MenuControl.instance.GoBackTo(PaneType.Profile);
	}

	IEnumerator WaitForFreeFuelAction () {
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}

		PopupManager.CreateNoVideoPopup();
	}

	/// <summary>
	/// Offer-bar actions increment resultsOfferClicks before reporting, so the reported count
	/// includes this click. A rewarded video plays if one is ready; otherwise the no-video popup
	/// appears after the blur wait.
	/// </summary>
	void FreeFuelAction(){
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_video");
		if(AdManagerExample.IsVideoAdReady()){
			AdManagerExample.ShowRewardedVideo();
		}
		else{
			StartCoroutine("WaitForFreeFuelAction");
		}
	}

	void RefillAction(){
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_refill");
		// Spending is attempted first. Only on success are the refill counter, the analytics event
		// and the refill applied and the middle button group hidden; failure shows the
		// insufficient-premium popup.
		if(PlayerData.TrySpendingPremium(GameData.instance.mechanic.fullRefillCost)){
			AdditionalAnalyticsData.TotalRefillsBought++;			
			Analytics.ReportEvent("premium_fuel", new Dictionary<string, object>{
				{"refills_total", AdditionalAnalyticsData.TotalRefillsBought}
			});
			
			PlayerData.RefillFuel();
			buttons.middleGroup.SetActive(false);
		}
		else{
			PopupManager.CreateInsufficientFundsPopup(CurrencyType.Premium);
		}
	}

	void ExtendAction(){
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("fuel_extend");
		if(!PlayerData.FuelTankExtension && Device.IsConnected()){ //not already upgraded and app has net
			StoreManager.PurchaseItem("ext_fuel");
		}
		else{
			// Reached both when the tank is already extended and when there is no connection.
			PopupManager.CreateNoNetPopup();
		}
	}
	
	
	void CustomizeAction(){
		GameSessionInfo.resultsOfferClicks++;
		MenuControl.instance.GoBackTo(PaneType.Customize);
	}

	void UpgradeAction(){
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("mech_upgr");
		MenuControl.instance.GoBackTo(PaneType.Upgrades);
	}

	void SpecialPromoAction(){
		GameSessionInfo.resultsOfferClicks++;
		MenuControl.instance.GoBackTo(PaneType.CarShop);
	}

	void MechanicAction(){
		GameSessionInfo.resultsOfferClicks++;
		ReportBarClickToAnalytics("mech_boost");
		MenuControl.instance.GoBackTo(PaneType.Mechanic);
	}

	void IAPAction(){
		GameSessionInfo.resultsOfferIAPClicked = true;
		// Uses whichever IAP id the button group currently shows. It sets a flag instead of
		// counting, so ReportBarClickToAnalytics reports whether any IAP was clicked.
		ReportBarClickToAnalytics(buttons.currentIAPId);
		if(Device.IsConnected()){
			StoreManager.PurchaseItem(buttons.currentIAPId);
		}
		else{
			PopupManager.CreateNoNetPopup();
		}
	}

	/// <summary>
	/// Builds the special-promotion popup inactive, waits for the blur screenshot, then shows it;
	/// both its button and its Init callback lead to GoToSpecialPromotion.
	/// </summary>
	IEnumerator WaitForGoNext () {
		CharacterPopup popup = PopupManager.GetCleanCharPopup();
		popup.Init(GoToSpecialPromotion);
		
		popup.SetPic("seller");
		popup.SetLabel("popup_boss_hello_label");
		popup.SetBody("popup_special_promotion");
		popup.SetButtons( 
			new PopupButtonParams(PopupButton.Variant.Orange, GoToSpecialPromotion, true, "popup_ok") );
		
		popup.SetActive(false);
		
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		popup.SetActive(true);
	}

	void GoNext(){
		// The promotion is offered only with no pending level, an eligible player and a non-Daily
		// race; otherwise the menu simply goes back.
		if(!PlayerData.IsLevelPending() && PromotionManager.Instance.IsEligibleForSpecialPromo() && race.raceData.Variant != RaceVariant.Daily){
			StartCoroutine("WaitForGoNext");
		}
		else{
			MenuControl.instance.GoBack();
		}
	}

	void NextAction(){
		// After an interstitial the move waits for its dismissal. InterstitialAdClosed
		// unsubscribes itself first, so one dismissal triggers GoNext once.
		if(AdManagerExample.CameBackFromGame()){
			AdManagerExample.InterstitialDismissedEvent += InterstitialAdClosed;
		}
		else{
			GoNext();
		}
	}
	
	void InterstitialAdClosed(){
		AdManagerExample.InterstitialDismissedEvent -= InterstitialAdClosed;
		GoNext();  
	}
	
	#endregion
	
	void FuelTankExtendedCallback(){
		// Same effect on the buttons as a successful refill: the middle group is hidden.
		buttons.middleGroup.SetActive(false);
	}
	
	#region analytics
	
	/// <summary>
	/// Sends three events: the basic result, the upgrade levels and the economy and skill totals.
	/// For Progressable races the race id is built from the tier and the 1-based step, e.g. tier 2,
	/// step 0 gives "ranking_2_1"; other races use the last boss analytics id.
	/// </summary>
	void ReportResultToAnalytics(){
		RaceData raceData = race.raceData;
		string raceId = null;
		
		if(raceData.Variant == RaceVariant.Progressable){
			ProgressableRaceData progressableRaceData = (ProgressableRaceData)raceData;
			raceId = "ranking_" + progressableRaceData.Tier + "_" + (progressableRaceData.step+1);
		}
		else{ //boss race
			raceId = RaceManager.Instance.GetLastBossAnalyticsId();
		}
	
		// The decal field stays "no_decal" unless the decal gives a positive cash bonus; it is
		// then "s_decal" for a cash-priced decal and "g_decal" otherwise. In the basic event,
		// time_diff is player minus opponent, so 12500 − 13000 = −500 means the player was faster.
		string decal = "no_decal";
		
		CarDecalData decalData = race.playerCarParams.GetCarDecal();
		if(decalData != null){
			if(decalData.cashBonus > 0){
				decal = decalData.price.HasCashPrice() ? "s_decal" : "g_decal";
			}
		}
		
		// base race result
		Analytics.ReportEvent("race_end_basic", new Dictionary<string, object>{
			{"win_status", race.HasPlayerWon()},
			{"difficulty", race.GetRaceDifficulty().ToString()},
			{"race_id", raceId},
			{"time_diff", race.playerResult.timeMillis - race.opponentResult.timeMillis},
			{"current_tier", RaceManager.Instance.UnlockedTier},
			{"boost_used", Race.current.isPlayerBoosted},
			{"race_in_session", GameSessionInfo.totalGameCount},
			{"last_boss", RaceManager.Instance.GetLastBossAnalyticsId()},
			{"which_decal", decal},
			{"burned_fuel", ProfileData.TotalUsedFuel}
		});
		// upgrade levels		
		CarParams playerCarParams = race.playerCarParams;
		// Each level is sent as text with a "u" prefix, e.g. level 3 becomes "u3".
		Analytics.ReportEvent("race_end_upg", new Dictionary<string, object>{
			{"upg_engine", "u"+playerCarParams.upgradeLevels[UpgradeType.Engine]},
			{"upg_turbo", "u"+playerCarParams.upgradeLevels[UpgradeType.Turbo]},
			{"upg_intake", "u"+playerCarParams.upgradeLevels[UpgradeType.Intake]},
			{"upg_nitro", "u"+playerCarParams.upgradeLevels[UpgradeType.Nitro]},
			{"upg_body", "u"+playerCarParams.upgradeLevels[UpgradeType.Body]},
			{"upg_tires", "u"+playerCarParams.upgradeLevels[UpgradeType.Tires]},
			{"upg_gearbox", "u"+playerCarParams.upgradeLevels[UpgradeType.Gearbox]},
		});
		
		// total 
		Analytics.ReportEvent("race_end_eco_skill", new Dictionary<string, object>{
			{"current_silver", PlayerData.Cash},
			{"current_gold", PlayerData.PremiumCurrency},
			{"total_silver", ProfileData.TotalCash},
			{"total_gold", ProfileData.TotalPremium},
			{"car_power", playerCarParams.Stats.power},
			{"early_count", race.playerResult.earlyShifts},
			{"perfect_count", race.playerResult.perfectShifts},
			{"late_count", race.playerResult.lateShifts},
			{"street_race_count", RaceManager.Instance.TotalStreetRacesCompleted},
			{"limited_race_count", RaceManager.Instance.TotalModifiedRacesCompleted},
		});
	}
		
	/// <summary>
	/// Shared by the offer-bar actions. Alongside the action name it sends the session's shown
	/// count, click count and IAP-clicked flag as they stand at call time.
	/// </summary>
	void ReportBarClickToAnalytics(string actionName){
		Analytics.ReportEvent("result_bar", new Dictionary<string, object>{
			{"result_bar_id", actionName},
			{"result_bar_show", GameSessionInfo.resultsOfferShownTimes},
			{"result_bar_click", GameSessionInfo.resultsOfferClicks},
			{"purchase_clicked", GameSessionInfo.resultsOfferIAPClicked}
		});
	}
	#endregion

	/// <summary>
	/// Activated and given the race in ShowResults, hidden in WillHide.
	/// </summary>
	public ResultBoatViewer resultBoatViewer;
	
	public override void WillDestroy(){
		base.WillDestroy();
		
		// Covers destruction without WillHide; removing a handler that is not attached has no
		// effect.
		PlayerData.FuelTankExtendedEvent -= FuelTankExtendedCallback;
	}
}
