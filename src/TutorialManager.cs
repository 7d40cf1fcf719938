/*
 * Drives a first-session tutorial as a saved state machine owned by a lazily created singleton.
 * Init subscribes to menu pane loads and then restores saved progress. A main Step runs alongside
 * four side tracks (upgrade, mechanic, customize, nitro). Game code reports progress through
 * TutorialEventCompleted, which moves steps and usually saves. Each time a pane loads, PaneLoaded
 * shows agent popups, unlocks tier-1 races and advances steps that depend on what the player is
 * looking at. Refresh replays that handler for the last pane so that a step change takes effect
 * without navigation. Other code reads Step, IsActionRestricted or StepChangedEvent to adjust its
 * own UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial manager class. Contains information of tutorial progress and controls the tutorial.
/// </summary>

public class TutorialManager : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance; filled only by Create.
    /// </summary>
    private static TutorialManager instance;

    /// <summary>
    /// Granted at most once by MovePlayerToDealer, to both PlayerData and ProfileData.
    /// </summary>
    private const int InitialCarCash = 76000; //money player gets to buy the first car.

    private const string PrefsKey = "Tut";

    /// <summary>
    /// Whitelist read by IsActionRestricted. Null or empty means nothing is restricted. PaneLoaded
    /// fills it during the BuyCar steps and clears it in later steps.
    /// </summary>
    private string[] possibleActions = null;

    private bool carCashReceived;

    /// <summary>
    /// Last popup shown by ShowAgent or ShowPopup. While it is open and not marked willClose,
    /// PaneLoaded returns at once, so prompts never stack.
    /// </summary>
    private Popup activePopup;

    public int timesFailedPerfectStart = 0;
    public int timesFailedOpponentRace = 0;

    private bool tutorialSkipActive;

    /// <summary>
    /// Raised by ChangeStep, and also directly when the upgrade or mechanic tracks change, so
    /// listeners refresh for side-track progress too.
    /// </summary>
    public static event Action StepChangedEvent;

    /// <summary>
    /// Uses Unity's null check, so the first access, or an access after the object was destroyed,
    /// runs Create.
    /// </summary>
    public static TutorialManager Instance {
        get {
            if (instance == null)
                Create();

            return instance;
        }
    }

    public TutorialStep Step {
        get; private set;
    }

    public UpgradeTutorialStep UpgradeStep {
        get; private set;
    }

    public MechanicTutorialStep MechanicStep {
        get; private set;
    }

    public CustomizeTutorialStep CustomizeStep {
        get; private set;
    }

    public NitroTutorialStep NitroStep {
        get; private set;
    }

    /// <summary>
    /// Returns early if an instance already exists. Otherwise it spawns the script on
    /// PersistentAnchor.Get() and runs Init at once, so Instance never returns an uninitialised
    /// manager.
    /// </summary>
    public static void Create() {
        if (instance)
            return;
        instance = CreationHelper.SpawnScriptInstance<TutorialManager>(PersistentAnchor.Get());
        instance.Init();
    }

    private void Init() {
        MenuControl.PaneLoadedEvent += PaneLoaded;
        // Runs before any pane has been recorded, so a Refresh call made from Load does nothing at
        // this point.
        Load();
    }
		
	/// <summary>
	/// Each "Explained" step is written as the step before its explanation. After a reload, the
	/// matching intro popup is shown again on the next map visit. Example: ZoneRaceExplained is
	/// saved as ZoneRace, and PaneLoaded on the Map pane then replays the zone race intro.
	/// </summary>
	public void Save() {
	    var modifiedStep = Step;
		if (Step == TutorialStep.BossRaceExplained)
		    modifiedStep = TutorialStep.BossRace;
		if (Step == TutorialStep.DailyRaceExplained)
		    modifiedStep = TutorialStep.DailyRace;
		if (Step == TutorialStep.InfluenceRaceExplained)
		    modifiedStep = TutorialStep.InfluenceRace;
		if (Step == TutorialStep.ZoneRaceExplained)
		    modifiedStep = TutorialStep.ZoneRace;
		// Five dot-separated integers in the order main, upgrade, mechanic, customize, nitro. Load
		// parses the fields by position, so this order must match it.
		SaveManager.Instance.SetString(PrefsKey,
			(int) modifiedStep + "." +
			(int) UpgradeStep + "." +
			(int) MechanicStep + "." +
			(int) CustomizeStep + "." +
                    (int) NitroStep);
	}

	/// <summary>
	/// A missing or empty save starts the tutorial fresh. A save with two or fewer fields keeps
	/// only the main and upgrade steps and leaves the other three tracks at their default values.
	/// </summary>
	public void Load() {
		string save = SaveManager.Instance.GetString(PrefsKey);
		if (!string.IsNullOrEmpty(save)) {
			string[] vals = save.Split('.');
			Step = (TutorialStep) int.Parse(vals[0]);
			UpgradeStep = (UpgradeTutorialStep) int.Parse(vals[1]);
			// Loads of the compatibility value are mapped to NotStarted, so the rest of the code
			// sees one "not started" state.
			if (UpgradeStep == UpgradeTutorialStep.NotStartedCompat)
				UpgradeStep = UpgradeTutorialStep.NotStarted;
		    if (vals.Length > 2) {
		        MechanicStep = (MechanicTutorialStep) int.Parse(vals[2]);
		        CustomizeStep = (CustomizeTutorialStep) int.Parse(vals[3]);
		        NitroStep = (NitroTutorialStep) int.Parse(vals[4]);
		    }
		    // A save taken right after the name was chosen goes back through StartTutorial, which
		    // sets ChooseName and locks the tier-1 races.
		    if (Step == TutorialStep.Start) {
				StartTutorial();
				return;
			}
			
			// An unfinished tutorial locks every tier-1 race, and Refresh then re-applies the
			// unlocks of the current step, though only once a pane has been recorded. A finished
			// tutorial unlocks them all.
			if (!IsDone()) {
				RaceManager.Instance.GetTierData(1).LockAllRaces();
				Refresh();
			} else {
				RaceManager.Instance.GetTierData(1).UnlockAllRaces();
			}
		} else {
			StartTutorial();
		}
    }

    /// <summary>
    /// Uses ChangeStep so listeners are told, but does not save.
    /// </summary>
    private void StartTutorial() {
        ChangeStep(TutorialStep.ChooseName);
        RaceManager.Instance.GetTierData(1).LockAllRaces();
    }

    /// <summary>
    /// Only ever unlocks; it never locks races for an unfinished tutorial.
    /// </summary>
    public void RefreshTut() {
        if (IsDone()) {
            RaceManager.Instance.GetTierData(1).UnlockAllRaces();
        }
    }

    /// Finishes step.
    /// <param name="step">Step to finish.</param>

    private void ChangeStep(TutorialStep step) {
        // Does not save. Callers that need the change to persist call Save themselves.
        this.Step = step;
        if (StepChangedEvent != null)
            StepChangedEvent();
    }

    /// <summary>
    /// Compares the enums' underlying values, so the result depends on the declaration order of
    /// TutorialStep: any later step counts as done.
    /// </summary>
    public bool StepIsDone(TutorialStep step) {
        return Step >= step;
    }

    /// Checks if the tutorial is finished.
    /// <returns><c>true</c>, if the tutorial is finished, <c>false</c> otherwise.</returns>

    public bool IsDone() {
        return Step == TutorialStep.TutorialFinished;
    }

    /// Determines whether this player interacts action is restricted specified by action.
    /// <returns><c>true</c> if this player's interacts action is restricted; otherwise, <c>false</c>.</returns>
    /// <param name="action">Action.</param>

    public bool IsActionRestricted(string action) {
        // Example: during BuyCar, "buy_car" is allowed and any action missing from the list
        // returns true. Once the step is TutorialFinished, the result is always false.
        return !IsDone() && possibleActions != null && possibleActions.Length > 0 && !Array.Exists(possibleActions, a => a == action);
    }

    /// <summary>
    /// Called by the game when an event completes
    /// </summary>
    /// <param name="tutorialEvent"></param>
    public void TutorialEventCompleted(TutorialEvent tutorialEvent) {
        // Most cases check the current step or track first, so stale or repeated events leave
        // state unchanged.
        switch (tutorialEvent) {
            case TutorialEvent.NameChosen:
                ChangeStep(TutorialStep.Start);
				Save();
                // Refresh replays the last pane so the Start prompt appears if the player is
                // already on Main.
                Refresh();
                break;

            // These three transitions are not saved here. They persist only when a later Save
            // writes the current Step.
            case TutorialEvent.SoloRaceFinished:
                ChangeStep(TutorialStep.InitialOpponentRace);
                break;

            case TutorialEvent.FirstRaceFinishedLoss:
                ChangeStep(TutorialStep.InitialOpponentRaceLost);
                break;

            case TutorialEvent.FirstRaceFinishedWin:
                ChangeStep(TutorialStep.BuyCar);
                break;

		    case TutorialEvent.CarBought:
			    // Accepted from both buy states, because MovePlayerToDealer may already have moved
			    // Step to BuyCarReceivedMoney.
			    if ((Step == TutorialStep.BuyCar || Step == TutorialStep.BuyCarReceivedMoney)) {
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_firstcar", new Dictionary<string, object> {
                            { "firstcar_purchased", 1 }
                        });
                        Analytics.ReportPendingEvent("1st_session_firstcar");
                    }

                    ChangeStep(TutorialStep.ZoneRace);
				    // Buying the car also opens the customize track.
				    CustomizeStep = CustomizeTutorialStep.Started;
                    Save();
				    // Refresh applies the ZoneRace case, which unlocks the zone race and clears
				    // the action whitelist.
				    Refresh();
			    }
			    break;

		    case TutorialEvent.ZoneRaceWon:
		    case TutorialEvent.ZoneRaceLost:
			    if (Step == TutorialStep.ZoneRace || Step == TutorialStep.ZoneRaceExplained) {
				    // The outcome is kept in the step so PaneLoaded can pick the matching agent
				    // text on the next map visit.
				    ChangeStep(tutorialEvent == TutorialEvent.ZoneRaceWon ? TutorialStep.ZoneRaceWon : TutorialStep.ZoneRaceLost);
					Save();
				}
			    break;

		    case TutorialEvent.BossRaceWon:
			    if (Step == TutorialStep.BossRace || Step == TutorialStep.BossRaceExplained) {
				    ChangeStep(TutorialStep.BossRaceWon);
					Save();
				}
			    break;

		    case TutorialEvent.BossRaceLost:
			    if (Step == TutorialStep.BossRace || Step == TutorialStep.BossRaceExplained) {
				    ChangeStep(TutorialStep.BossRaceLost);
					Save();
				}

			    break;

		    case TutorialEvent.InfluenceRaceWon:
			    if (Step == TutorialStep.InfluenceRace || Step == TutorialStep.InfluenceRaceExplained) {
				    ChangeStep(TutorialStep.InfluenceRaceWon);
					Save();
				}

			    break;

		    case TutorialEvent.InfluenceRaceLost:
			    // A loss skips the InfluenceRaceWon congratulation and goes straight to BossRace,
			    // the same result as InfluenceRaceCongratulated. Both paths start the mechanic
			    // track.
			    if (Step == TutorialStep.InfluenceRace || Step == TutorialStep.InfluenceRaceExplained) {
				    MechanicStep = MechanicTutorialStep.Started;
				    ChangeStep(TutorialStep.BossRace);
					Save();
                    Refresh();
                }
			    break;

            case TutorialEvent.InfluenceRaceCongratulated:
                // Fired by the button of the popup chain that PaneLoaded shows for
                // InfluenceRaceWon.
                if (Step == TutorialStep.InfluenceRaceWon) {
                    MechanicStep = MechanicTutorialStep.Started;
                    ChangeStep(TutorialStep.BossRace);
                    Save();
                    Refresh();
                }
                break;

		    case TutorialEvent.MechanicVisited:
			    if (Step == TutorialStep.VisitMechanic || Step == TutorialStep.VisitMechanicExplained) {
				    ChangeStep(TutorialStep.DailyRace);
					Save();
				}
			    break;

            case TutorialEvent.DailyRaceFinished:
                // Ends the tutorial. Unlocking all tier-1 races and refreshing clears the action
                // whitelist.
                if (Step == TutorialStep.DailyRace || Step == TutorialStep.DailyRaceExplained) {
                    ChangeStep(TutorialStep.TutorialFinished);
                    RaceManager.Instance.GetTierData(1).UnlockAllRaces();
                    Refresh();
					Save();
                }
                break;

		    case TutorialEvent.NitroBought:
			    // Ignored once bought or finished, so repeat purchases do not rewrite the save.
			    if (NitroStep != NitroTutorialStep.Finished &&
			        NitroStep != NitroTutorialStep.Bought) {
				    NitroStep = NitroTutorialStep.Bought;
					Save();
				}
				break;

		    case TutorialEvent.NitroUsed:
			    // Finishes the nitro track from any earlier state, including NotStarted.
			    if (NitroStep != NitroTutorialStep.Finished) {
				    NitroStep = NitroTutorialStep.Finished;
					Save();
				}
				break;

		    case TutorialEvent.FreeMechanicUsed:
			    // Both Explained and Started count, so using the free mechanic before the intro
			    // popup also finishes the track.
			    if (MechanicStep == MechanicTutorialStep.Explained ||
			        MechanicStep == MechanicTutorialStep.Started) {
				    MechanicStep = MechanicTutorialStep.Finished;
					Save();
				}
				break;

		    case TutorialEvent.CustomizeColorChanged:
			    // Color, then decal, must happen in order. Buying a decal finishes the track from
			    // any state. Leaving the shop finishes it only after the decal step.
			    if (CustomizeStep == CustomizeTutorialStep.Started) {
				    CustomizeStep = CustomizeTutorialStep.ChangedColor;
					Save();
				}
				break;

		    case TutorialEvent.CustomizeDecalChanged:
			    if (CustomizeStep == CustomizeTutorialStep.ChangedColor) {
				    CustomizeStep = CustomizeTutorialStep.ChangedDecal;
					Save();
				}
				break;

		    case TutorialEvent.CustomizeDecalBought:
			    if (CustomizeStep != CustomizeTutorialStep.Finished) {
				    CustomizeStep = CustomizeTutorialStep.Finished;
					Save();
				}
                break;

            case TutorialEvent.CustomizeLeft:
                if (CustomizeStep == CustomizeTutorialStep.ChangedDecal) {
                    CustomizeStep = CustomizeTutorialStep.Finished;
                    Save();
                }
                break;

            case TutorialEvent.LostARace:
                // A lost race opens the upgrade track only if it has not started; later losses
                // change nothing.
                if (UpgradeStep == UpgradeTutorialStep.NotStarted) {
				    UpgradeStep = UpgradeTutorialStep.Started;
					Save();
				}
				break;

            case TutorialEvent.UpgradesEntered:
                if (UpgradeStep == UpgradeTutorialStep.NotStarted ||
                    UpgradeStep == UpgradeTutorialStep.NotStartedCompat ||
			        UpgradeStep == UpgradeTutorialStep.Started) {
					
				    // Entering upgrades counts as explained even if the intro popup was never
				    // shown.
				    UpgradeStep = UpgradeTutorialStep.Explained;
					Save();
                }
                break;

            case TutorialEvent.UpgradeChanged:
                if (UpgradeStep == UpgradeTutorialStep.Explained) {
                    UpgradeStep = UpgradeTutorialStep.Changed;
                    Save();
                    // Raised here by hand because UpgradeStep does not go through ChangeStep.
                    if (StepChangedEvent != null)
                        StepChangedEvent();
                }
                break;

            case TutorialEvent.UpgradeBought:
                if (UpgradeStep != UpgradeTutorialStep.Finished) {
                    // Can jump straight from any unfinished state to Upgraded. PaneLoaded then
                    // turns Upgraded into Finished with the outro popup.
                    UpgradeStep = UpgradeTutorialStep.Upgraded;
					Save();
				}
				
                break;

            case TutorialEvent.FinishedRaceAfterRanking:
                // Counts races after the ranking reveal: from ZeroRacesAfterRanking, the third
                // finished race moves to DailyRace. Save runs even when no branch matched.
                if (Step == TutorialStep.ZeroRacesAfterRanking) {
                    ChangeStep(TutorialStep.OneRaceAfterRanking);
                }
                else if (Step == TutorialStep.OneRaceAfterRanking) {
                    ChangeStep(TutorialStep.TwoRacesAfterRanking);
                }
                else if (Step == TutorialStep.TwoRacesAfterRanking) {
                    ChangeStep(TutorialStep.DailyRace);
                }
                Save();
                break;
        }
    }

    private void Refresh() {
        // Replays PaneLoaded for the last recorded pane. Before any pane has loaded, it does
        // nothing.
        if (currentPaneType.HasValue)
            PaneLoaded(currentPaneType.Value);
    }

    /// <summary>
    /// Recorded at the end of PaneLoaded, or set to Main by ResetPane.
    /// </summary>
    private PaneType? currentPaneType = null;

    private void PaneLoaded(PaneType paneType) {
        // Returning here also skips recording currentPaneType, so the pane before the popup stays
        // the one Refresh replays.
        if (activePopup && !activePopup.willClose)
            return;

        switch (Step) {
            case TutorialStep.ChooseName:
                if (paneType == PaneType.Main) {
                    // No prompt is shown for ChooseName; reaching Main after naming moves straight
                    // to SoloRace.
                    ChangeStep(TutorialStep.SoloRace);
                }
                break;

            case TutorialStep.Start:
                if (paneType == PaneType.Main) {
                    if (tutorialSkipActive) {
                        ShowAgent("popup_okay", StartSoloRace, "popup_no_thanks", SkipTutorial, "tutorial_agent_youre_new");
                    } else {
                        ShowAgent("popup_okay", StartSoloRace, "tutorial_agent_youre_new");
                    }
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object> {
                            { "tut_race1_popup", 1 }
                        });
                    }
                    // The step moves on as soon as the prompt is shown, so the prompt is not
                    // repeated on later Main loads. The race starts only from the button.
                    ChangeStep(TutorialStep.SoloRace);
                }
                break;

            case TutorialStep.InitialOpponentRace:
                if (paneType == PaneType.Main) {
                    // The step is not changed here, so this prompt returns on every Main load
                    // until a race result event moves the step.
                    ShowAgent("popup_okay", StartFirstRace, "tutorial_agent_try_opponent");

                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object> {
                            { "tut_race2_popup", 1 }
                        });
                    }
                }
                break;

            case TutorialStep.InitialOpponentRaceLost:
                if (paneType == PaneType.Main) {
                    // Declining moves the tutorial on to buying a car. Accepting reruns the same
                    // opponent race.
                    ShowAgent("popup_no_thanks", FirstRaceRetryRejected, "popup_sure", StartFirstRace, "tutorial_agent_try_again");
                }
                break;

            case TutorialStep.BuyCarReceivedMoney:
            case TutorialStep.BuyCar:
                if (paneType == PaneType.Main) {
                    ShowAgent("popup_okay", MovePlayerToDealer, "tutorial_agent_buy_car");
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_firstcar", new Dictionary<string, object> {
                            { "popup_firstcar", 1 }
                        });
                    }
                }
                // Set on every pane load in these steps, not only on Main, so the shop stays
                // limited to car-buying actions.
                possibleActions = new[] {"buy_car", "cycle_car", "change_color", "change_car", "escape_shop", "shop_item", "shop_button"};
                break;

            case TutorialStep.ZoneRace:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                }

                if (paneType == PaneType.Map) {
                    // On the Map pane, the zone race is selected and explained once.
                    // ZoneRaceExplained stops this branch from repeating until a reload restores
                    // ZoneRace.
                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceZone);
                    ShowAgent("popup_okay", null, "tutorial_agent_zone_race_intro");
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object> {
                            { "popup_street", 1 }
                        });
                    }
                    ChangeStep(TutorialStep.ZoneRaceExplained);
                }
                possibleActions = null;
                break;

            case TutorialStep.BossRace:
            case TutorialStep.BossRaceExplained:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Boss);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                }
                if (paneType == PaneType.Map) {
                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceBoss);
                }
                possibleActions = null;
                break;

            case TutorialStep.BossRaceWon:
            case TutorialStep.BossRaceLost:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Boss);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                    // The step moves on only when Main loads, which starts the race count.
                    ChangeStep(TutorialStep.ZeroRacesAfterRanking);
                }
                possibleActions = null;
                break;

            case TutorialStep.ZoneRaceWon:
            case TutorialStep.ZoneRaceLost:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                }
                if (paneType == PaneType.Map) {
                    // The button moves to InfluenceRace and refreshes, so the influence intro
                    // follows at once. Until it is pressed, this popup returns on each Map load.
                    ShowAgent("popup_okay", () => {
                        ChangeStep(TutorialStep.InfluenceRace);
                        Refresh();
                    }, Step == TutorialStep.ZoneRaceWon ? "tutorial_agent_boss_won" : "tutorial_agent_boss_failed");
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object> {
                            { "popup_ranking", 1 }
                        });
                    }
                }
                possibleActions = null;
                break;

            case TutorialStep.InfluenceRace:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                }
                if (paneType == PaneType.Map) {
                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceInfluence);
                    // ZoneRaceExplained's pattern again: explained once, then only reselected
                    // while the step stays InfluenceRaceExplained.
                    ShowPopup("rivalrace_1", "popup_okay", null, "tutorial_agent_inf_race_intro");
                    ChangeStep(TutorialStep.InfluenceRaceExplained);
                }
                possibleActions = null;
                break;

            case TutorialStep.InfluenceRaceExplained:
                if (paneType == PaneType.Map) {
                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceInfluence);
                }
                possibleActions = null;
                break;

            case TutorialStep.InfluenceRaceWon:
                if (paneType == PaneType.Main) {
                    // Nested prompts: the first popup's button opens the agent popup, whose button
                    // reports InfluenceRaceCongratulated and moves to BossRace.
                    ShowPopup("rivalrace_1", "popup_ok", () => {
                        ShowAgent("popup_okay", () => {
                            TutorialEventCompleted(TutorialEvent.InfluenceRaceCongratulated);
                        }, "tutorial_agent_after_first_zone_race");
                    }, "tutorial_agent_inf_race_won");
                    if (GameSessionInfo.IsFirst()) {
                        Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object> {
                            { "popup_boss", 1 }
                        });
                    }
                }
                break;

            case TutorialStep.ZeroRacesAfterRanking:
            case TutorialStep.OneRaceAfterRanking:
            case TutorialStep.TwoRacesAfterRanking:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Boss);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                    // The ranking steps also open the mechanic on tier 1.
                    RaceManager.Instance.GetTierData(1).mechanicUnlocked = true;
                }
                possibleActions = null;
                break;

            case TutorialStep.DailyRace:
                if (paneType == PaneType.Main) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Boss);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                    RaceManager.Instance.GetTierData(1).mechanicUnlocked = true;
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Daily);
                }
                // Map applies the same unlocks as Main, then selects the daily race and explains
                // it once.
                if (paneType == PaneType.Map) {
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Zone);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Boss);
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Influence);
                    RaceManager.Instance.GetTierData(1).mechanicUnlocked = true;
                    RaceManager.Instance.GetTierData(1).UnlockRace(RaceVariant.Daily);

                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceDaily);

                    ShowAgent("popup_okay", null, "tutorial_agent_daily_race_intro");
                    ChangeStep(TutorialStep.DailyRaceExplained);
                }
                possibleActions = null;
                break;

            case TutorialStep.DailyRaceExplained:
                if (paneType == PaneType.Map) {
                    MenuControl.instance.mapPane.ForceSelect(MapItem.Type.RaceDaily);
                }
                possibleActions = null;
                break;

            case TutorialStep.TutorialFinished:
                possibleActions = null;
                break;
        }

        // A value with no case here, such as one parsed from a damaged save, throws
        // ArgumentOutOfRangeException.
        switch (UpgradeStep) {
            case UpgradeTutorialStep.NotStarted:
                if (paneType == PaneType.Upgrades) {
                    // Opening upgrades before the track has started marks it explained without
                    // showing the intro.
                    UpgradeStep = UpgradeTutorialStep.Explained;
					Save();
                }
                break;

            case UpgradeTutorialStep.Started:
                if (paneType == PaneType.Map) {
                    // The button callback refreshes MenuTutorialItems when it exists, so any
                    // tutorial highlights pick up the new upgrade state.
                    ShowAgent("popup_okay", () => { if (MenuTutorialItems.instance != null) { MenuTutorialItems.instance.Refresh(); } }, "tutorial_agent_upgrade_intro");
                    UpgradeStep = UpgradeTutorialStep.Explained;
					Save();
                }
                break;

            case UpgradeTutorialStep.Explained:
            case UpgradeTutorialStep.Changed:
                break;

            case UpgradeTutorialStep.Upgraded:
                if (paneType == PaneType.Main || paneType == PaneType.Map) {
                    // Set to Finished before the popup is shown, so the outro appears only once.
                    UpgradeStep = UpgradeTutorialStep.Finished;
                    ShowAgent("popup_okay", () => { if (MenuTutorialItems.instance != null) { MenuTutorialItems.instance.Refresh(); } }, "tutorial_agent_upgrade_outro");
					Save();
                }
                break;

            case UpgradeTutorialStep.Finished:
                break;

            default:
                throw new ArgumentOutOfRangeException(UpgradeStep.ToString());
        }

        switch (NitroStep) {
            case NitroTutorialStep.NotStarted:
                break;

            case NitroTutorialStep.Started:
                if (paneType == PaneType.Map) {
                    // Declining does nothing. Accepting opens the upgrades screen through
                    // MenuControl.
                    ShowAgent("popup_no_thanks", null, "popup_ok", MenuControl.instance.ShowUpgrades, "tutorial_agent_nitro_intro");
                    NitroStep = NitroTutorialStep.Asked;
					Save();
                }
                break;

            case NitroTutorialStep.Asked:
            case NitroTutorialStep.Bought:
            case NitroTutorialStep.Finished:
                break;

            default:
                throw new ArgumentOutOfRangeException(NitroStep.ToString());
        }

        // The mechanic intro is deferred to a coroutine instead of being shown immediately.
        if (MechanicStep == MechanicTutorialStep.Started &&
            paneType == PaneType.Mechanic) {
            // Started by name, so the string must match the coroutine method's name.
            StartCoroutine("WaitForShopPopup");
        }

        currentPaneType = paneType;
    }

    /// <summary>
    /// Requests a screenshot from BlurTexture and checks canGo once per frame. When it is ready,
    /// the intro is shown, the mechanic track is marked explained and listeners are notified.
    /// </summary>
    private IEnumerator WaitForShopPopup() {
        BlurTexture.Instance.TakeScreenShot();
        while (!BlurTexture.Instance.canGo) {
            yield return null;
        }
        ShowPopup("mechanic", "popup_ok", null, "tutorial_mechanic_intro");
        MechanicStep = MechanicTutorialStep.Explained;
		Save();
        if (StepChangedEvent != null) {
            StepChangedEvent();
        }
    }

    private void GameLoaded() {
    }

    private void ShowMechanic(string buttonLabelId, Action buttonAction, string bodyId, params string[] bodyParams) {
        ShowPopup("mechanic", buttonLabelId, buttonAction, bodyId, bodyParams);
    }

    private void ShowAgent(string buttonLabelId, Action buttonAction, string bodyId, params string[] bodyParams) {
        ShowPopup("agent", buttonLabelId, buttonAction, bodyId, bodyParams);
    }

    /// <summary>
    /// Both buttons are green. Init receives only the first action, and activePopup is set so
    /// PaneLoaded waits for this popup too.
    /// </summary>
    private void ShowAgent(string buttonLabelId, Action buttonAction, string buttonLabelId2, Action buttonAction2, string bodyId, params string[] bodyParams) {
        var popup = PopupManager.GetCleanCharPopup();
        popup.Init(buttonAction);
        popup.SetBody(bodyId, bodyParams);
        popup.SetButtons(new [] {
            new PopupButtonParams(PopupButton.Variant.Green, buttonAction, true, buttonLabelId),
            new PopupButtonParams(PopupButton.Variant.Green, buttonAction2, true, buttonLabelId2) });
        popup.SetPic("agent");

        activePopup = popup;
    }

    private void ShowPopup(string charName, string buttonLabelId, Action buttonAction, string bodyId, params string[] bodyParams) {
        var popup = PopupManager.GetCleanCharPopup();
        popup.Init(buttonAction);
        popup.SetBody(bodyId, bodyParams);
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, buttonAction, true, buttonLabelId));
        popup.SetPic(charName);
        // Sets the popup's local z to -150. For the mechanic character, it also swaps the girl
        // sprite and scales it to 0.55.
        popup.transform.SetLocalPositionZ(-150);
        if (charName == "mechanic") {
            popup.girl.sprite = popup.mechanicGirl;
            popup.girl.transform.localScale = Vector3.one * .55f;
        }

        activePopup = popup;
    }

    /// <summary>
    /// A tier-4 tutorial race with a fixed player car and no opponent.
    /// </summary>
    private void StartSoloRace() {
        var data = new TutorialRaceData();
        data.Tier = 4;

        var playerParams = new CarParams {
            id = "13",
            colorId = 8,
            decalId = "10"
        };

        data.nameId = "tutorial_race_label";
        data.descriptionId = "tutorial_race_desc";
        data.opponent = null;

        Race.SetNew(data, playerParams);
        RaceLoader.LoadMap();
        if (GameSessionInfo.IsFirst()) {
            Analytics.AddPendingEvent("1st_session_1tut", new Dictionary<string, object> {
                { "tut_race1_load", 1 }
            });
        }
    }
    
	/// <summary>
	/// The opponent car gets the parameterless UpgradeVals, while the player car gets one built
	/// from the listed levels.
	/// </summary>
	private void StartFirstRace() {
        var data = new TutorialRaceData();
        data.Tier = 4;

        var opponent = new Opponent();
        var opponentParams = new CarParams {
            id = "11",
            colorId = 10,
            upgradeLevels = new UpgradeVals()
        };
        opponent.carParams = opponentParams;
        data.opponent = opponent;

        data.nameId = "tutorial_race_label";
        data.descriptionId = "tutorial_race_desc";

        var playerParams = new CarParams {
            id = "13",
            colorId = 8,
            decalId = "10",
            upgradeLevels = new UpgradeVals(0, 0, 0, 1, 0, 0, 0)
        };

        Race.SetNew(data, playerParams);
        RaceLoader.LoadMap();
        if (GameSessionInfo.IsFirst()) {
            Analytics.AddPendingEvent("1st_session_2tut", new Dictionary<string, object> {
                { "tut_race2_load", 1 }
            });
        }
    }

    /// <summary>
    /// Declining a retry skips to buying a car. Refresh shows the buy prompt if the player is on
    /// Main.
    /// </summary>
    private void FirstRaceRetryRejected() {
        ChangeStep(TutorialStep.BuyCar);
        Refresh();
    }

    public bool ShouldBuyCar() {
        return Step == TutorialStep.BuyCarReceivedMoney || Step == TutorialStep.BuyCar;
    }

    /// <summary>
    /// Cash is granted only when leaving a state other than BuyCarReceivedMoney, so pressing the
    /// prompt again or skipping afterwards adds nothing more. Step is set directly, so
    /// StepChangedEvent is not raised. The save keeps the grant across reloads.
    /// </summary>
    private void MovePlayerToDealer() {
		if (Step != TutorialStep.BuyCarReceivedMoney) {
			PlayerData.AddCash(InitialCarCash);
			ProfileData.AddCash(InitialCarCash);
			Step = TutorialStep.BuyCarReceivedMoney;
		}
        Save();
		MenuControl.instance.dealerPane.SetForSpecificTier(1);
		MenuControl.instance.ShowPane(PaneType.CarShop, true);
	}

	public void SkipTutorial() {
		// Runs first so a skipping player still receives the car money and lands in the dealer for
		// tier 1. Every track is then forced to finished and saved.
		MovePlayerToDealer();
		RaceManager.Instance.GetTierData(1).UnlockAllRaces();
		RaceManager.Instance.Save();
		ChangeStep(TutorialStep.TutorialFinished);
		UpgradeStep = UpgradeTutorialStep.Finished;
		CustomizeStep = CustomizeTutorialStep.Finished;
		MechanicStep = MechanicTutorialStep.Finished;
		NitroStep = NitroTutorialStep.Finished;
        Save();
	}

	public void ResetPane() {
		// Changes only the recorded pane without running PaneLoaded; the next Refresh replays
		// Main.
		currentPaneType = PaneType.Main;
	}

    /// <summary>
    /// These debug setters bypass ChangeStep, so StepChangedEvent is not raised. Each one saves at
    /// once.
    /// </summary>
    public void DebugSetStep(TutorialStep step) {
        Step = step;
        Save();
    }

    public void DebugStartCustomizeTut() {
	    CustomizeStep = CustomizeTutorialStep.Started;
        Save();
    }

    public void DebugStartMechTut() {
        MechanicStep = MechanicTutorialStep.Started;
        Save();
    }

    public void DebugStartUpgradeTut() {
        UpgradeStep = UpgradeTutorialStep.Started;
        Save();
    }

    public void DebugStartNitroTut() {
	    NitroStep = NitroTutorialStep.Bought;
        Save();
    }

    private string GetTag() {
        return "[TutorialManager] ";
    }
}
