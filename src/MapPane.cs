/*
 * Drives the race map screen: it builds one MapTier per tier from RaceManager data, keeps a
 * current tier and a selected race item, and passes the chosen race to the RaceInfoBar before
 * launching it. WillShow runs Setup once, and on later shows calls Refresh and then ShowLastTier.
 * ShowTier picks a race item through SelectLastRace or SelectFirstRace, and SelectRace then calls
 * LoadRaceInfo to set currentChosenRace. Tier numbers are 1-based while tiers and currentTierIndex
 * are 0-based, so tier 3 maps to tiers[2]. The static last tier and last race type outlive the
 * pane instance, and most popups and the race launch wait for a BlurTexture screenshot coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.MoPubLib;
using MIVEFEN.Rater.Standard;
using UnityEngine;

public class MapPane : Pane
{
	public RaceInfoBar raceInfoBar;

	/// <summary>
	/// Data of the last unlocked tier shown; ShowTier leaves it unchanged for locked tiers, so
	/// LoadRaceInfo and ZoneRankChosen still read the previous unlocked tier then.
	/// </summary>
	private RaceTier currentTierData;

	/// <summary>
	/// Zero-based index into tiers, set by ShowTier to the shown tier number minus one.
	/// </summary>
	private int currentTierIndex;

	private Transform scroll;

	public MapItem.Type initialChosenType;

	public MapTier[] tiers;

	public GameObject selectionObject;

	public ChosenRaceIndicator chosenRaceIndicator;

	public MapTierList list;

	public MapTierDisplay tierDisplay;

	public RaceData currentChosenRace;

	/// <summary>
	/// Set after the first WillShow so tierDisplay.Init and Setup run only once.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Static, so it outlives this pane; set only when a non-daily race is launched and cleared by
	/// TierChanged, which makes ShowTier use SelectLastRace only until the player switches tier.
	/// </summary>
	private static MapItem.Type? lastChosenType;

	/// <summary>
	/// Static tier number reused by ShowLastTier; while it is null, the player's current car tier
	/// is used instead.
	/// </summary>
	private static int? lastChosenTier;

	/// <summary>
	/// Item whose animation is on and which the indicator marks; a second tap on it in
	/// PlayerSelectedRace starts the race.
	/// </summary>
	private RaceMapItem lastSelectedRaceItem;

	/// <summary>
	/// Tier number that RaceManager reports as still needing its demo; cleared by SlowRollFinished.
	/// </summary>
	private int? pendingDemoTier;

	public GameObject emblemSpawner;

	public MapPane()
	{
		this.initialChosenType = MapItem.Type.RaceZone;
	}

	/// <summary>
	/// Turns the emblem spawner off while the pane is disabled; OnEnable turns it back on.
	/// </summary>
	private void OnDisable()
	{
		if (emblemSpawner != null)
		{
			emblemSpawner.SetActive(false);
		}
	}

	private void OnEnable()
	{
		emblemSpawner.SetActive(true);
	}

	protected override void WillShow()
	{
		base.WillShow();
		// The first show builds all tiers through Setup; later shows only refresh item states and
		// return to the remembered tier.
		if (!this.initialized)
		{
			this.tierDisplay.Init();
			this.Setup();
			this.initialized = true;
		}
		else
		{
			this.Refresh();
			this.ShowLastTier();
		}
		this.raceInfoBar.Refresh();
		// Runs after the tier is chosen, so the list snaps to the element that ShowTier forced.
		this.list.SnapToCurrentElement();
	}

	protected override void ShowFinished()
	{
		base.ShowFinished();
		// A pending demo takes precedence and skips both the fuel offer and the rater for this
		// show; the roll gets pendingDemoTier - 1, the same value Setup passed to ShowTier.
		if (this.pendingDemoTier.HasValue)
		{
			this.PlayNewTierDemo(this.pendingDemoTier.Value - 1);
			return;
		}
		// Offers a rewarded video at most once per session: askedAboutLowFuel is set before the
		// popup is shown, and the offer needs fuel of 4 or less and a ready video.
		if (PlayerData.Fuel <= 4 && !GameSessionInfo.askedAboutLowFuel && AdManagerExample.IsVideoAdReady())
		{
			GameSessionInfo.askedAboutLowFuel = true;
			CharacterPopup cleanCharPopup = PopupManager.GetCleanCharPopup();
			cleanCharPopup.SetPic("agent");
			cleanCharPopup.SetLabel("popup_get_fuel");
			cleanCharPopup.SetBody("popup_watch_movie");
			cleanCharPopup.SetButtons(new PopupButtonParams[]
			{
				new PopupButtonParams(PopupButton.Variant.Grey, null, true, "popup_no_thanks"),
				new PopupButtonParams(PopupButton.Variant.Orange, new Action(this.WatchAdFromPopup), true, "popup_ok")
			});
			// The popup is built hidden, and WaitForScreenShoot activates it once the blur
			// screenshot is ready.
			cleanCharPopup.SetActive(false);
			base.StartCoroutine(this.WaitForScreenShoot(cleanCharPopup));
		}
		else if (Rater.Instance.CanShow("show_apprater_1") && !PopupManager.HasActivePopups() && GameSessionInfo.IsLastRaceWon())
		{
			int sessionNumber = GameSessionInfo.sessionNumber;
			// The first session checks the last 10 races and later sessions the last 6; with
			// integer division the rater needs at least 5 of 10 or 3 of 6 wins, and a null count
			// skips it.
			int recentRaceCount = (sessionNumber == 1) ? 10 : 6;
			int? wonRaceCountIn = GameSessionInfo.GetWonRaceCountIn(recentRaceCount);
			if (wonRaceCountIn.HasValue && wonRaceCountIn.Value >= recentRaceCount / 2)
			{
				// Started by a method-name string, so WaitForRater must keep this exact name.
				base.StartCoroutine("WaitForRater");
			}
		}
	}

	/// <summary>
	/// Takes the blur screenshot, yields each frame until BlurTexture reports canGo, then shows the
	/// rater under the same key that ShowFinished checked.
	/// </summary>
	private IEnumerator WaitForRater()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		Rater.Instance.Show("show_apprater_1");
		yield break;
	}

	/// <summary>
	/// Expects tiers to hold at least as many MapTier objects as RaceManager returns tier datas;
	/// each tier is bound to this pane before its items are created. With a pending demo for tier
	/// 4, tier 3 is shown first.
	/// </summary>
	public void Setup()
	{
		RaceTier[] tierDatas = RaceManager.Instance.GetTierDatas();
		for (int i = 0; i < tierDatas.Length; i++)
		{
			this.tiers[i].Init(this);
			this.tiers[i].CreateItems(tierDatas[i]);
		}
		this.list.Init();
		this.list.MoveToEnd();
		this.pendingDemoTier = RaceManager.Instance.GetLowestPendingDemoTier();
		if (this.pendingDemoTier.HasValue)
		{
			this.ShowTier(this.pendingDemoTier.Value - 1);
		}
		else
		{
			this.ShowLastTier();
		}
	}

	public void ShowLastTier()
	{
		// Uses the remembered tier if there is one, otherwise the player's current car tier.
		this.ShowTier((!MapPane.lastChosenTier.HasValue) ? CarManager.Instance.CurrentPlayerCarTier : MapPane.lastChosenTier.Value);
	}

	public void TierChanged(int tier)
	{
		// Clearing the remembered race type makes ShowTier choose through SelectFirstRace on the
		// new tier.
		MapPane.lastChosenType = default(MapItem.Type?);
		this.ShowTier(tier);
	}

	public void ShowTier(int tier)
	{
		// Stored even for a locked tier, so ShowLastTier can return to a locked tier.
		MapPane.lastChosenTier = tier;
		this.raceInfoBar.currentTier = tier;
		this.currentTierIndex = tier - 1;
		// Tiers up to UnlockedTier get a race selected; higher tiers only show the locked bar with
		// the picture from GetBossGroup(tier - 1), so tier 5 uses boss group 4.
		if (tier <= RaceManager.Instance.UnlockedTier)
		{
			this.currentTierData = RaceManager.Instance.GetTierData(tier);
			if (MapPane.lastChosenType.HasValue)
			{
				this.SelectLastRace(this.currentTierData);
			}
			else
			{
				this.SelectFirstRace(this.currentTierData);
			}
			this.raceInfoBar.SetForUnlocked();
		}
		else
		{
			this.raceInfoBar.SetForLocked(tier, RaceManager.Instance.GetBossGroup(tier - 1).MainBossMapPicId);
		}
		this.tierDisplay.SetTier(tier);
		this.list.ForceCurrentElementIndex(this.currentTierIndex);
	}

	public void ForceSelect(MapItem.Type mapItemType)
	{
		// Selects the item of the given type on the current tier without checking whether its
		// group can race.
		this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(mapItemType));
	}

	/// <summary>
	/// Needs lastChosenType to have a value. Each type reselects its item only while its group
	/// exists and CanRace; daily asks DailyManager instead of the tier's group. Any failed check,
	/// or a type without a case, falls back to SelectFirstRace.
	/// </summary>
	public void SelectLastRace(RaceTier raceTier)
	{
		switch (MapPane.lastChosenType.Value)
		{
		case MapItem.Type.RaceInfluence:
			if (raceTier.influenceRaceGroup != null && raceTier.influenceRaceGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceBoss:
			if (raceTier.bossRaceGroup != null && raceTier.bossRaceGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceZone:
			if (raceTier.zoneRaceGroup != null && raceTier.zoneRaceGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceModified:
			if (raceTier.modifiedGroup != null && raceTier.modifiedGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceDaily:
			if (DailyManager.Instance.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceLimited:
			if (raceTier.limitedRaceGroup != null && raceTier.limitedRaceGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		case MapItem.Type.RaceMaster:
			if (raceTier.masterRaceGroup != null && raceTier.masterRaceGroup.CanRace())
			{
				this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapPane.lastChosenType.Value));
				return;
			}
			this.SelectFirstRace(raceTier);
			return;
		default:
			this.SelectFirstRace(raceTier);
			return;
		}
	}

	public void SelectFirstRace(RaceTier raceTier)
	{
		// Priority order: master (only when UnlockedTier is above 5), boss, influence, daily,
		// modified and limited (each also gated by its unlock check), and zone last with no check.
		// If boss cannot race but influence can, influence is chosen.
		if (raceTier.masterRaceGroup != null && raceTier.masterRaceGroup.CanRace() && RaceManager.Instance.UnlockedTier > 5)
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceMaster));
		}
		else if (raceTier.bossRaceGroup != null && raceTier.bossRaceGroup.CanRace())
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceBoss));
		}
		else if (raceTier.influenceRaceGroup != null && raceTier.influenceRaceGroup.CanRace())
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceInfluence));
		}
		else if (DailyManager.Instance.CanRace())
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceDaily));
		}
		else if (raceTier.modifiedGroup != null && raceTier.modifiedGroup.CanRace() && RaceManager.Instance.IsModifiedUnlocked())
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceModified));
		}
		else if (raceTier.limitedRaceGroup != null && raceTier.limitedRaceGroup.CanRace() && RaceManager.Instance.IsLimitedUnlocked())
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceLimited));
		}
		else
		{
			this.SelectRace(this.tiers[this.currentTierIndex].GetRaceItem(MapItem.Type.RaceZone));
		}
	}

	public void PlayerSelectedRace(RaceMapItem raceItem)
	{
		// A second tap on the selected item acts on it: daily opens the Daily pane and other types
		// go through RaceAction. A tap on any other item only selects it.
		if (this.lastSelectedRaceItem == raceItem)
		{
			if (raceItem.type == MapItem.Type.RaceDaily)
			{
				MenuControl.instance.ShowPane(PaneType.Daily, true);
			}
			else
			{
				this.RaceAction();
			}
		}
		else
		{
			this.SelectRace(raceItem);
		}
	}

	public void SelectRace(RaceMapItem raceItem)
	{
		// Uses Unity's object-to-bool test; the previous item's animation is turned off before the
		// new item's is turned on.
		if (this.lastSelectedRaceItem && this.lastSelectedRaceItem != raceItem)
		{
			this.lastSelectedRaceItem.ToggleAnim(false);
		}
		raceItem.ToggleAnim(true);
		this.chosenRaceIndicator.SetItem(raceItem.transform);
		// An item at world y of exactly 0 gets a half-size indicator; the boss check below runs
		// afterwards and hides the indicator with a zero scale.
		if (raceItem.transform.position.y == 0f)
		{
			this.chosenRaceIndicator.transform.localScale = Vector3.one * 0.5f;
		}
		if (raceItem is BossRaceMapItem)
		{
			this.chosenRaceIndicator.transform.localScale = Vector3.zero;
		}
		if (!raceItem.IsActive())
		{
			raceItem.SetActive(true);
		}
		this.LoadRaceInfo(raceItem.type);
		this.lastSelectedRaceItem = raceItem;
	}

	/// <summary>
	/// Passes the matching group of currentTierData to the info bar and stores that group's current
	/// race; a type without a case leaves currentChosenRace unchanged. Daily reads the tier's
	/// dailyRaceGroup, while selection checked DailyManager.
	/// </summary>
	private void LoadRaceInfo(MapItem.Type raceType)
	{
		switch (raceType)
		{
		case MapItem.Type.RaceInfluence:
			this.raceInfoBar.LoadRace<InfluenceRaceData>(this.currentTierData.influenceRaceGroup);
			this.currentChosenRace = this.currentTierData.influenceRaceGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceBoss:
			this.raceInfoBar.LoadRace<BossRaceData>(this.currentTierData.bossRaceGroup);
			this.currentChosenRace = this.currentTierData.bossRaceGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceZone:
			this.raceInfoBar.LoadRace<ZoneRaceData>(this.currentTierData.zoneRaceGroup);
			this.currentChosenRace = this.currentTierData.zoneRaceGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceModified:
			this.raceInfoBar.LoadRace<ModifiedRaceData>(this.currentTierData.modifiedGroup);
			this.currentChosenRace = this.currentTierData.modifiedGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceDaily:
			this.raceInfoBar.LoadRace<DailyRaceData>(this.currentTierData.dailyRaceGroup);
			this.currentChosenRace = this.currentTierData.dailyRaceGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceLimited:
			this.raceInfoBar.LoadRace<LimitedRaceData>(this.currentTierData.limitedRaceGroup);
			this.currentChosenRace = this.currentTierData.limitedRaceGroup.GetCurrentRace();
			break;
		case MapItem.Type.RaceMaster:
			this.raceInfoBar.LoadRace<MasterRaceData>(this.currentTierData.masterRaceGroup);
			this.currentChosenRace = this.currentTierData.masterRaceGroup.GetCurrentRace();
			break;
		}
	}

	/// <summary>
	/// Sets the zone group's rank and then reads its current race again, so a launched race uses
	/// the new rank.
	/// </summary>
	public void ZoneRankChosen(ZoneRaceData.Rank rank)
	{
		ZoneRaceGroup zoneRaceGroup = this.currentTierData.zoneRaceGroup;
		zoneRaceGroup.SetRank(rank);
		this.currentChosenRace = zoneRaceGroup.GetCurrentRace();
		this.raceInfoBar.Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		this.raceInfoBar.Refresh();
		MapTier[] mapTiers = this.tiers;
		for (int i = 0; i < mapTiers.Length; i++)
		{
			MapTier mapTier = mapTiers[i];
			mapTier.Refresh();
		}
		// Refresh schedules itself again through SetupDailyRefresh, so while the daily cooldown
		// runs the pane refreshes once more when it ends.
		this.SetupDailyRefresh();
	}

	private void SetupDailyRefresh()
	{
		int cooldownSeconds = DailyManager.Instance.CooldownSeconds;
		// A cooldown of zero or less cancels any scheduled Refresh; otherwise Refresh is
		// rescheduled for cooldownSeconds from now.
		if (cooldownSeconds <= 0)
		{
			this.CancelInvoke(new MonoBehExtensions.Task(this.Refresh));
			return;
		}
		this.Reinvoke(new MonoBehExtensions.Task(this.Refresh), (float)cooldownSeconds);
	}

	public void PlayNewTierDemo(int tier)
	{
		// Input stays suppressed until SlowRollFinished clears it; while it is suppressed, the
		// no-argument WaitForScreenShoot also skips the race launch.
		MenuControl.InputSuppressed = true;
		this.list.SlowRoll(tier, 5f);
	}

	private IEnumerator WaitForScreenShoot(Popup popup)
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		// Unity's object test skips the popup if it was destroyed while the blur was pending.
		if (popup)
		{
			popup.SetActive(true);
		}
		yield break;
	}

	public void SlowRollFinished()
	{
		MenuControl.InputSuppressed = false;
		// Marks the demo as shown for currentTierIndex + 1, that is, the tier that is current when
		// the roll ends.
		RaceManager.Instance.ShownDemoForTier(this.currentTierIndex + 1);
		this.pendingDemoTier = default(int?);
	}

	private void InformAboutNewModes()
	{
		int tierNumber = this.currentTierIndex + 1;
		// Tier 2 announces the modified mode and tier 3 the limited mode; other tiers show
		// nothing.
		switch (tierNumber)
		{
		case 2:
		{
			CharacterPopup cleanCharPopup = PopupManager.GetCleanCharPopup();
			cleanCharPopup.SetPic("agent");
			cleanCharPopup.SetLabel("popup_boss_hello_label");
			cleanCharPopup.SetBody("popup_unlocked_modified");
			cleanCharPopup.SetButtons(new PopupButtonParams[]
			{
				new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok")
			});
			cleanCharPopup.SetActive(false);
			base.StartCoroutine(this.WaitForScreenShoot(cleanCharPopup));
			break;
		}
		case 3:
		{
			CharacterPopup cleanCharPopup2 = PopupManager.GetCleanCharPopup();
			cleanCharPopup2.SetPic("agent");
			cleanCharPopup2.SetLabel("popup_boss_hello_label");
			cleanCharPopup2.SetBody("popup_unlocked_limited");
			cleanCharPopup2.SetButtons(new PopupButtonParams[]
			{
				new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok")
			});
			cleanCharPopup2.SetActive(false);
			base.StartCoroutine(this.WaitForScreenShoot(cleanCharPopup2));
			break;
		}
		}
	}

	private IEnumerator WaitForAdFromPopup()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		PopupManager.CreateNoVideoPopup();
		yield break;
	}

	private void WatchAdFromPopup()
	{
		// Connected with a ready video plays it; connected without one shows the no-video popup
		// after the blur; offline shows the no-network popup at once.
		if (ConnectChecker.GetInstance.Connected())
		{
			if (AdManagerExample.IsVideoAdReady())
			{
				AdManagerBase<AdManagerExample>.ShowRewardedVideo();
			}
			else
			{
				base.StartCoroutine("WaitForAdFromPopup");
			}
		}
		else
		{
			PopupManager.CreateNoNetPopup();
		}
	}

	private IEnumerator WaitForScreenShoot()
	{
		BlurTexture.Instance.TakeScreenShot();
		while (!BlurTexture.Instance.canGo)
		{
			yield return null;
		}
		// Reads lastSelectedRaceItem, so a race must already be selected. Daily opens its pane
		// even while input is suppressed; other types launch only when it is not, and their type
		// is stored statically first so the next visit reselects it.
		if (this.lastSelectedRaceItem.type == MapItem.Type.RaceDaily)
		{
			MenuControl.instance.ShowPane(PaneType.Daily, true);
		}
		else if (!MenuControl.InputSuppressed)
		{
			MapPane.lastChosenType = this.lastSelectedRaceItem.type;
			MenuControl.instance.GoRace(this.currentChosenRace);
			// In the first session, queues one analytics event for each tutorial stage; steps
			// other than the six listed send nothing.
			if (GameSessionInfo.IsFirst())
			{
				TutorialStep step = TutorialManager.Instance.Step;
				switch (step)
				{
				case TutorialStep.ZoneRace:
				case TutorialStep.ZoneRaceExplained:
					Analytics.AddPendingEvent("1st_session_street", new Dictionary<string, object>
					{
						{
							"gorace_street",
							1
						}
					});
					break;
				case TutorialStep.InfluenceRace:
				case TutorialStep.InfluenceRaceExplained:
					Analytics.AddPendingEvent("1st_session_ranking", new Dictionary<string, object>
					{
						{
							"gorace_ranking",
							1
						}
					});
					break;
				case TutorialStep.BossRace:
				case TutorialStep.BossRaceExplained:
					Analytics.AddPendingEvent("1st_session_boss", new Dictionary<string, object>
					{
						{
							"gorace_boss",
							1
						}
					});
					break;
				}
			}
		}
		yield break;
	}

	public void RaceAction()
	{
		// Switches the tutorial markers first; the launch itself waits in WaitForScreenShoot.
		MenuTutorialItems.instance.goRace.SetActive(false);
		MenuTutorialItems.instance.emblems.SetActive(true);
		MenuTutorialItems.instance.fakeEmblem.SetActive(false);
		base.StartCoroutine(this.WaitForScreenShoot());
	}
}
