/*
 * Drives menu navigation as a stack of panes, with the top pane being the visible one, and starts
 * races from the menu. Awake maps each PaneType to its pane and deactivates every pane. Start
 * initialises the panes and pushes the main pane, may push the results or shop pane for the race
 * just played, then shows the top pane. ShowPane and GoBackTo only rearrange the stack and hide
 * the current pane; ShowTopPane, which PaneHidden calls, shows the new top. GoRace checks fuel,
 * car validity and two prompts before ProceedWithRace spends the fuel and loads the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Menu.PlayerInfo;
using UnityEngine;

public class MenuControl : MonoBehaviour, IEscapeBackable
{
    public static event Action<PaneType> PaneLoadedEvent;

    /// <summary>
    /// ProceedWithRace sets this flag. PaneWillHide, PaneShown and WaitForTutorialPopup clear it.
    /// InputEnabled is true only when both suppression flags are false.
    /// </summary>
    public static bool InputSuppressed { get; set; }

    public static bool InputSuppressedByLoader { get; set; }

    public static bool InputEnabled
    {
        get
        {
            return (!InputSuppressed && !InputSuppressedByLoader);
        }
    }

    public static MenuControl instance;

    private Pane currentPane;
    /// <summary>
    /// Navigation history: Start puts the main pane at the bottom, and GoBackTo never pops the last
    /// remaining pane.
    /// </summary>
    private PseudoStack<Pane> paneStack = new PseudoStack<Pane> ();
    private RaceRequirementResolver raceReqResolver = new RaceRequirementResolver ();

    public MainPane mainPane;
    public DealerPane dealerPane;
    public Pane optionsPane;
    public Pane profilePane;
    public GaragePane garagePane;
    public MapPane mapPane;
    public MechanicPane mechanicPane;
    public ShopPane shopPane;
    public UpgradePane upgradePane;
    public CustomizeCarPane carPane;
    public ResultsPane resultsPane;
    public DailyPane dailyPane;
    public BossCarPane bossCarPane;
    public SocialRewardsPane socialRewardsPane;

    public Dictionary<PaneType, Pane> panes;


    public DeliveryWindow deliveryWindow;

    public InitialNameWindow initialNameWindow;
    public QuickUpgradesWindow quickUpgradesWindow;
    public RankingWindow rankingWindow;
    public StarterPackWindow starterPackWindow;
    public NotificationsPromptWindow notifPromptWindow;
    public CreditsWindow creditsWindow;
    public RaterWindow raterWindow;

    public PopupLevel levelPopup;

    public CarShowcase mainShowcase;
    public CarShowcase specialShowcase;

    public GameObject quitConfirmPopup;

    private bool askedAboutLastFuelDaily;
    private bool askedAboutImpossibleRace;

    private RaceData currentRaceData;
    private RaceData lastRaceData;

    /// <summary>
    /// When set, the next ShowPane or GoBackTo goes to this pane instead of the one asked for, then
    /// clears it.
    /// </summary>
    public PaneType? forceNextPane;

    public Camera mainCam;

    void Awake()
    {
        instance = this;

        Global.Init();
        InputSuppressed = false;

        // ShowPane and GoBackTo index this table, so navigating to a type missing here throws
        // KeyNotFoundException.
        panes = new Dictionary<PaneType, Pane>() {
            {PaneType.Main,   mainPane},
            {PaneType.CarShop,dealerPane},
			{PaneType.Options, optionsPane},
			{PaneType.Profile, profilePane},
            {PaneType.Garage, garagePane},
            {PaneType.Map, mapPane},
            {PaneType.Mechanic, mechanicPane},
            {PaneType.Shop, shopPane},
            {PaneType.Upgrades, upgradePane},
            {PaneType.Customize, carPane},
            {PaneType.Results, resultsPane},
            {PaneType.Daily, dailyPane},
            {PaneType.BossCar, bossCarPane},
            {PaneType.SocialRewards, socialRewardsPane},
		};

        foreach (KeyValuePair<PaneType, Pane> entry in panes)
        {
            // All panes start inactive; Start later shows only the top of the stack.
            entry.Value.gameObject.SetActive(false);
        }

        // Restores normal game speed on entering the menu.
        Time.timeScale = 1.0f;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        TutorialManager.Instance.ResetPane();
    }

	void Start ()
    {
        Global.LateInit();

        foreach (KeyValuePair<PaneType, Pane> entry in panes)
        {
            // Panes are initialised here, after Global.LateInit, rather than in Awake.
            entry.Value.Init();
        }

        deliveryWindow.Init();

        // Main is the stack bottom; StartFromRaceResults may push the results or shop pane above
        // it, so ShowTopPane shows that pane first.
        paneStack.Push (mainPane);

        if (Race.current != null) {
			StartFromRaceResults ();
		}

        PromotionManager.Instance.DecrementStarterPackCounter();

        ShowTopPane();

        EscapeButtonHandler.Register(this);

        mainShowcase.SetActive(false);

        Application.targetFrameRate = 60;

        // At the naming step of the tutorial, this waits for the blur screenshot before showing
        // the name window.
        if (TutorialManager.Instance.Step == TutorialStep.ChooseName) {
			StartCoroutine ("WaitForScreeShoot");
		}

		// With no Loader present, the loader input block is cleared here after a quarter second.
		if (Loader.instance == null) {
			this.Invoke (DisableInputSuppressionByLoader, 0.25f);
		}

        StringManager.RefreshCurrentFont();

        if (DistributedPrefs.CanAsk())
	    {
	        DistributedPrefs.AskForPermission(DistributedPrefsPermissionCallback);
        }
	}

    IEnumerator WaitForScreeShoot()
    {
        BlurTexture.Instance.TakeScreenShot();

        while (!BlurTexture.Instance.canGo)
        {
            yield return null;
        }

        initialNameWindow.Show();
    }


    void DisableInputSuppressionByLoader ()
    {
		InputSuppressedByLoader = false;
	}

    void DistributedPrefsPermissionCallback()
    {
        // On permission, this re-initialises prefs, force-reloads data, clears popups and reloads
        // the current scene, so this controller starts over.
        if (DistributedPrefs.Allowed)
        {
            DistributedPrefs.Init();
            Global.ForceReload(true);
            PopupManager.ClearAll();
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

	public void StartFromRaceResults() {

        GameSessionInfo.totalGameCount++;

		Race race = Race.current;

        // A forfeit is reported without a result; a finished race reports whether the player won.
        if (race.forfeited)
        {
            RaceManager.Instance.RaceForfeited(race.raceData);
        }
        else
        {
            RaceManager.Instance.RaceFinished(race.raceData, race.HasPlayerWon(), true);    
        }

		// Only finished non-tutorial races update the win streak and show results. Tutorial races
		// and forfeits stay on main, or go to the shop if the player quit to it.
		if (race.RaceVariant != RaceVariant.Tutorial && !race.forfeited) {
			if (race.HasPlayerWon()){
				AchievementManager.Instance.AddWonRace();
			}else{
				AchievementManager.Instance.ResetWonRaceStreak();
			}
			paneStack.Push(resultsPane);
		} else {
			if (race.quitToShop) {
				// Undoes the tuning recorded by AutoAdjustAndGoRace, then refreshes the car in the
				// info bar.
				if (CarManager.Instance.preRacePlayerUpgrades.HasValue) {
					CarManager.Instance.RestorePreRaceUpgrades ();
					InfoBar.instance.ResetCar ();
				}
				paneStack.Push (shopPane);
			} else {

				if (CarManager.Instance.preRacePlayerUpgrades.HasValue) {
					CarManager.Instance.RestorePreRaceUpgrades ();
					InfoBar.instance.ResetCar ();
				}
			}
		}
	}

	/// <summary>
	/// Example: with stack [Main], ShowPane(Shop) gives [Main, Shop] and hides Main. Going from
	/// Shop to Garage with canBackToPrevious false pops Shop first, giving [Main, Garage], so Back
	/// returns to Main.
	/// </summary>
	public void ShowPane(PaneType paneToShow, bool canBackToPrevious = true) {
		Pane curPane = paneStack.Peek();
	    Pane paneToGo = null;
	    if (forceNextPane.HasValue)
	    {
	        // The forced pane is pushed here, so the type check below sees it on top and does not
	        // push it twice.
	        paneStack.Push(panes[forceNextPane.Value]);
	        paneToGo = panes[forceNextPane.Value];
	        paneToShow = forceNextPane.Value;
	        forceNextPane = null;
	    } else
	    {
	        paneToGo = panes[paneToShow];
	    }

		// Asking for the pane already on top does nothing.
		if (curPane != paneToGo) {
			if (!canBackToPrevious) {
				paneStack.Pop();
			}

			if (paneStack.Peek().type != paneToShow) {
				paneStack.Push(paneToGo);
			}

			ToggleTopBar(paneToGo.hasTopBar);
            ToggleBackButton(paneToGo.hasBackOnTopBar);

			curPane.Hide();
		}
	}
    
    public void RemovePane(PaneType paneToRemove) {
        // Nothing is removed when only one pane is left or when the pane to remove is on top, so
        // the visible pane stays on the stack.
        if (paneStack.Count > 1 && paneStack.Peek().type != paneToRemove)
        {
            paneStack.RemoveAll(delegate(Pane p) { return p.type == paneToRemove; });
        } 
    }

	public void ToggleTopBar(bool shouldShow)
	{
		InfoBar.instance.Toggle(shouldShow);
	}

    public void ToggleBackButton(bool shouldShow)
	{
		InfoBar.instance.ToggleBackButton(shouldShow);
	}

	public void GoBack()
	{
	    // While the player owns no car, Back is ignored on the dealer pane.
	    if (CarManager.Instance.GetPlayerCarCount() == 0 && dealerPane.gameObject.activeSelf)
	    {
	        return;
	    }
		GoBackTo(null);
	}

    IEnumerator WaitForQuitPopup()
    {
        BlurTexture.Instance.TakeScreenShot();
        while (!BlurTexture.Instance.canGo)
        {
            yield return null;
        }
        // Toggling lets the same path both open and close the quit prompt.
        quitConfirmPopup.SetActive(!quitConfirmPopup.activeSelf);
    }

	/// <summary>
	/// Example: with stack [Main, Map, Mechanic], GoBackTo(Garage) gives [Main, Map, Garage] and
	/// GoBackTo(null) gives [Main, Map]. The pending forceNextPane takes priority over the
	/// argument.
	/// </summary>
	public void GoBackTo(PaneType? paneToBackTo)
	{
	    if (paneStack.Count > 1) {
	        Pane curPane = paneStack.Peek ();

            // A pane that cannot hide yet is only told to prepare, and the stack stays as it was.
            if (curPane.CanHide())
            {
                paneStack.Pop();

                if (forceNextPane.HasValue) {
						paneStack.Push(panes[forceNextPane.Value]);
						forceNextPane = null;			
				} else if (paneToBackTo != null) {
					paneStack.Push(panes[paneToBackTo.Value]);
				}
	            
	            curPane.Hide();
	        }
	        else
	        {
	            curPane.PrepareToHide();
	        }
	    }
	    else
	    {
           // At the bottom of the stack, Back toggles the quit prompt instead of popping.
           StartCoroutine("WaitForQuitPopup");
	    }
	}

	public void ShowTopPane() {
		Pane paneToShow = paneStack.Peek ();
		paneToShow.Show();
		ToggleTopBar(paneToShow.hasTopBar);
        ToggleBackButton(paneToShow.hasBackOnTopBar);
	}

	public void RefreshCurrentPane() {
		if (paneStack.Count > 0) {
			paneStack.Peek().Refresh();
		}
	}

	public PaneType GetCurrentPaneType() {
		return paneStack.Peek().type;
	}

    public void PaneWillHide(Pane pane)
    {
        InputSuppressed = false;
    }

	// shows the top pane after another hides
	public void PaneHidden(Pane pane) {

		ShowTopPane ();
	}

    IEnumerator WaitForTutorialPopup(Pane pane)
    {
        BlurTexture.Instance.TakeScreenShot();
        while (!BlurTexture.Instance.canGo)
        {
            yield return null;
        }
        if (PaneLoadedEvent != null)
        {
            PaneLoadedEvent(pane.type);
        }
        InputSuppressed = false;
    }

	public void PaneShown(Pane pane) {

        if (PaneLoadedEvent != null)
        {
            PaneLoadedEvent(pane.type);
        }
        InputSuppressed = false;
    }

	public void ShowLeaderboards() {

        GameServices.ShowLeaderboards();
	}

	public void ShowAchievements() {

        GameServices.ShowAchievements();
	}

	public void ShowDealerFromMain () {

        dealerPane.EnteredFromMain ();

		ShowPane(PaneType.CarShop, true);
	}

	public void ShowOptions() {

		ShowPane(PaneType.Options, true);
	}


	public void ShowShop() {

		ShowPane(PaneType.Shop, true);
	}

    public void ShowShop(CurrencyType currencyType)
    {
        shopPane.ForceWindow(currencyType);
        ShowPane(PaneType.Shop, true);
    }

	public void ShowUpgrades() {

		ShowPane(PaneType.Upgrades, true);
	}
    

	public void ShowUpgrades(string carId, UpgradeType upgradeType, int level) {

		upgradePane.SetFor (carId, upgradeType, level);

		ShowPane(PaneType.Upgrades, true);
	}

	public void ShowGarage() {

		ShowPane(PaneType.Garage, true);
	}

	public void ShowCustomize() {

		ShowPane(PaneType.Customize, true);
	}

	public void ShowMechanic() {

        mechanicPane.SetMode(MechanicPane.Mode.Race);

		ShowPane(PaneType.Mechanic, true);
	}

    public void ShowMechanic(MechanicPane.Mode mode)
	{
        mechanicPane.SetMode(mode);
		ShowPane(PaneType.Mechanic, true);
	}

	public void ShowQuickUpgrades(int reqRating, int targetTime, int tier) {

        quickUpgradesWindow.SetTargetTime(targetTime, tier);
		quickUpgradesWindow.Show();
		quickUpgradesWindow.SetReqRating(reqRating);
	}

	public void AutoAdjustAndGoRace(int reqRating) {

		CarManager.Instance.RecordPreRaceUpgrades();
        CarManager.Instance.AutoAdjustCurrentPlayerCar(reqRating);
		InfoBar.instance.ResetCar ();

		GoRace();
	}

	public void ShowPendingBossCar() {

		// Nullable.Value throws when no boss tier is pending, so a pending tier must be set before
		// this call.
		bossCarPane.SetForBeatenTier (PromotionManager.Instance.PendingBossCarTier.Value);

		ShowPane(PaneType.BossCar, true);
	}
    
    public void IgnoreImpossibleRacePopup()
    {
        // The flag is set first so the re-entered GoRace skips the impossible-race prompt.
        askedAboutImpossibleRace = true;
        GoRace();
    }

	public void GoRace() {

	    // Does nothing until GoRace(RaceData) has stored a race.
	    if (currentRaceData != null) {
	        GoRace (currentRaceData);
	        MenuAudio.instance.RaceSound ();
	    }
	}

	public void GoRace(RaceData raceData) {

	    currentRaceData = raceData;

	    // The prompt flag is kept per race: a different RaceData object resets it, while retrying
	    // the same object keeps it.
	    if (lastRaceData != raceData)
	    {
	        lastRaceData = raceData;
	        askedAboutImpossibleRace = false;
	    }

        // Without enough fuel, this opens the mechanic in fuel mode instead.
        if (PlayerData.CanSpendFuel(raceData.fuelCost))
	    {
	        CarParams playerCarParams = CarManager.Instance.CurrentPlayerCar.GetParams();
	        CarData playerCar = CarManager.Instance.GetCar(playerCarParams.id);

            // A car that fails the race rules goes to the requirement resolver instead of racing.
            if (raceData.IsCarValid(playerCarParams))
	        {
	            RaceDifficulty relDifficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(raceData.Tier, raceData.targetTime, CarManager.Instance.CurrentPlayerCar.GetParams().GetSimTime());

	            // Daily and master races never get this prompt; other races get it once. Both
	            // choices come back through ShowUpgrades or IgnoreImpossibleRacePopup.
	            if (relDifficulty == RaceDifficulty.Impossible && raceData.Variant != RaceVariant.Daily
                    && raceData.Variant != RaceVariant.Master && !askedAboutImpossibleRace)
	            {
                    PopupManager.CreateRaceImpossiblePopup(ShowUpgrades, IgnoreImpossibleRacePopup);
	                return;
	            }

	            // Example: with fuel 1 and cost 1 on a non-daily race while the daily can still be
	            // run, the daily is offered. This flag is never cleared in this class, so the
	            // offer comes at most once per controller.
	            if (raceData.Variant != RaceVariant.Daily && PlayerData.Fuel == raceData.fuelCost
	                && DailyManager.Instance.CanRace() && !askedAboutLastFuelDaily)
	            {
	                askedAboutLastFuelDaily = true;

	                // Choosing to race re-enters with currentRaceData, and the flag set above lets
	                // it through.
	                PopupManager.CreateLowFuelDailyPopup(GoRace, ForceRaceToDaily);
	                return;
	            }

	            MenuAudio.instance.RaceSound();

                if (raceData.Variant == RaceVariant.Boss)
                {
                    // The emblem is given tier minus one, so tier 1 passes 0.
                    BossEmblem.Instance.ToGameplayAnimation(raceData.Tier - 1);
                }
                else if (raceData.Variant == RaceVariant.Master)
                {
                    BossEmblem.Instance.ToGameplayMasterAnimation(raceData.Tier - 1);
                }
	            else
	            {
                    BossEmblem.Instance.canGo = true;
	            }

                ProceedWithRace(raceData, playerCarParams);
	        } else
	        {
                raceReqResolver.ResolveRequirements(raceData, playerCarParams, playerCar);
	        }
	    } else
	    {
            ShowMechanic(MechanicPane.Mode.Fuel);
	    }
	}

	/// <summary>
	/// Returns the delay passed to RaceLoader.LoadMap: master races get 1 second, and tiers outside
	/// 1 to 5 get 0. It reads Race.current, so it runs only after ProceedWithRace has set up the
	/// race.
	/// </summary>
	private float DelayTime(int tier)
	{
		if (Race.current.RaceVariant == RaceVariant.Master)
		{
			return 1f;
		}

		switch (tier) {
			case 1:
				return 0.76f;
			case 2:
				return 1f;
			case 3:
				return 1.1f;
			case 4:
				return 0.82f;
			case 5:
				return 0.38f;
			default:
				return 0f;
		}
    }

    private void ProceedWithRace(RaceData raceData, CarParams carParams)
    {
        PlayerData.TrySpendingFuel(raceData.fuelCost);
        ProfileData.FuelUsed(raceData.fuelCost);

        // Daily races use their own setup and are reported to DailyManager at once with false.
        // Other races use the player's car params and, if a stored mechanic race exists, consume
        // it as a power boost.
        if (raceData.Variant == RaceVariant.Daily)
        {
            Race.SetNewDailyRace(raceData);
            DailyManager.Instance.RaceFinished(false);
        }
        else
        {
            Race.SetNew(raceData, carParams);

            if (PlayerData.MechanicRaces > 0)
            {
                PlayerData.SpendMechanicRace();
                ProfileData.AddPowerBoost();
                Race.current.isPlayerBoosted = true;
            }
        }

	    // Both branches load the map with the same delay; only limited fuel plays the fuel-loss
	    // animation.
	    if (!PlayerData.UnlimitedFuel)
	    {
	        InfoBar.instance.fuelDisplay.AnimateForFuelLoss();
            RaceLoader.LoadMap(DelayTime(raceData.Tier));
	    } else
	    {
            RaceLoader.LoadMap(DelayTime(raceData.Tier));
	    }

        if (TutorialManager.Instance.Step == TutorialStep.ZoneRaceExplained)
        {
            MenuTutorialItems.instance.SetForRaceWillStart();
        }

        // Blocks menu input while the race loads.
        InputSuppressed = true;
    }

    private void ForceRaceToDaily()
    {
        GoRace(DailyManager.Instance.GetCurrentRace());
    }

	IEnumerator WaitforScreenShoot()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
        
		// Awards one level per popup; the popup callback is AwardPendingLevels, which restarts
		// this while levels remain, so several levels show one after another.
		var levelData = PlayerData.AwardLevel();
	    
		levelPopup.Show(PlayerData.Level, levelData, AwardPendingLevels);
	}
	
    public void AwardPendingLevels()
	{
        if (PlayerData.IsLevelPending())
        {
            StartCoroutine("WaitforScreenShoot");
		}
	}

	private void QuitConfirmedAction()
    {
        // With the stack at its bottom, GoBack toggles the open quit prompt closed before the app
        // is sent to the background.
        GoBack();
        // Uses the Android Java bridge to move the activity to the background rather than end the
        // app.
        using (var jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
             var ap = jo.GetStatic<AndroidJavaObject>("currentActivity");
             ap.Call<bool>("moveTaskToBack", true);
        }
    }
    
    private void QuitCancelledAction()
    {
        quitConfirmPopup.SetActive(false);
    }

    public void EscapeButtonAction ()
	{
		// Ignored while input is blocked or the tutorial restricts the "escape" action.
		if (MenuControl.InputEnabled && !TutorialManager.Instance.IsActionRestricted("escape")) {
			GoBack ();
	    }
    }

    private void OnApplicationPause(bool paused)
    {
        // Notifications are rescheduled on every pause and resume, before the suppression check
        // below.
        Notifications.SetStandardNotif();
        Notifications.CreateRepeatingNotificationNextWeekday(DayOfWeek.Wednesday, 17, 30, 1);
        Notifications.CreateRepeatingNotificationNextWeekday(DayOfWeek.Saturday, 17, 30, 1);
        Notifications.CreateRepeatingNotificationNextWeekday(DayOfWeek.Sunday, 17, 30, 1);
        
        if (Global.PauseEventSuppressed())
        {
            return;
        }

        if (!paused)
        {
            // On resume, the top pane refreshes only when input is not blocked.
            if (InputEnabled)
            {
                RefreshCurrentPane();
            }
            
        }
    }

    private void OnDestroy()
    {
        EscapeButtonHandler.Deregister(this);
    }


    public Camera GetUICamera()
    {
        return mainCam;
    }


    public Camera GetShowcaseCamera()
    {
        return mainShowcase.GetCurrentCamera();
    }

    private static string GetTag()
	{
    	return "[Menu] ";
	}
}
