/*
 * Fills the race details panel for whichever race the map selected. The panel shows either a
 * tier-locked notice or the race info. LoadRace with a race group takes the group's current race
 * and sets the name, description, fuel cost and reward info. It then turns on the sections that
 * fit the race kind: daily cooldown, influence progress and ranking, modified or limited
 * requirement, master or boss progress, or the zone rank chooser. currentTier and
 * currentRaceVariant record what is shown, so Refresh can rebuild the panel from RaceManager; the
 * daily cooldown timer and the zone rank choice both rely on this.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class RaceInfoBar : MonoBehaviour {
	public BossProgresBar bossProgres;

	public SpritableTextMeshPro fuelCostDisplay;
	public TMPStringLabel raceNameDisplay;
	public TMPStringLabel raceDescriptionDisplay;
	public RaceInfoDisplayGroup infoDisplays;

	public DailyRaceCooldownDisplay raceCooldownDisplay;

	public ProgressBar raceGroupProgressBar;

	public RankChooser rankChooser;

	/// <summary>
	/// LoadRace takes this value from the current race rather than from the group.
	/// </summary>
	public int currentTier;
	public RaceVariant currentRaceVariant;

	public RaceButton raceButton;

	public GameObject raceInfoGroup, tierLockedInfoGroup;
	public TMPStringLabel tierLockedInfoDisplay;
	public SpriteRenderer tierLockedPic;

	/// <summary>
	/// SetForLocked sets this so that a later Refresh, such as the one scheduled by the daily
	/// cooldown, leaves the locked notice in place.
	/// </summary>
	private bool isLocked;

	public GameObject requirementGroup;
	public StringLabel requirementLabelDisplay;
	public TextMesh requirementDisplay;

	public GameObject rankingGroup;

	public Transform raceButtonPositionDown;
	public Transform raceButtonPositionUp;

	public void SetForLocked(int tier, string picId) {
		raceInfoGroup.SetActive(false);
		tierLockedInfoGroup.SetActive(true);
		// Passes the previous tier number, e.g. tier 4 fills in "3".
		tierLockedInfoDisplay.RefreshWithParams(new string[] {
			(tier - 1).ToString()
		});
		tierLockedPic.sprite = MenuSprites.GetBigCharacterSprite(picId);
		isLocked = true;
	}

	public void SetForUnlocked() {
		raceInfoGroup.SetActive(true);
		tierLockedInfoGroup.SetActive(false);
		isLocked = false;
	}

	/// <summary>
	/// Only stores the tier and variant; Refresh then picks the matching group and calls the
	/// generic overload.
	/// </summary>
	public void LoadRace(int currentTier, RaceVariant variant) {
		SetForUnlocked();

		this.currentTier = currentTier;
		this.currentRaceVariant = variant;

		Refresh();
	}

	public void LoadRace<T>(RaceGroup<T> raceGroup) where T : RaceData, new() {
		SetForUnlocked();
		
		bossProgres.Clear();
		bossProgres.gameObject.SetActive(false);
		currentTier = raceGroup.Tier;
		currentRaceVariant = raceGroup.Variant;

		RaceData currentRace = raceGroup.GetCurrentRace();
		// The group's tier and variant are overwritten with the current race's own values.
		currentTier = currentRace.Tier;
		currentRaceVariant = currentRace.Variant;

		raceNameDisplay.RefreshWithId(currentRace.NameId);
		raceDescriptionDisplay.RefreshWithId(currentRace.DescriptionId);

		infoDisplays.SetInfo(currentRace);

		fuelCostDisplay.SetText(currentRace.fuelCost.ToString());

		// Every load starts with the race button up; influence and zone races move it down below.
		this.raceButton.transform.SetLocalPositionY(raceButtonPositionUp.localPosition.y);

		if (currentRace is DailyRaceData) {
			int cooldown = DailyManager.Instance.CooldownSeconds;

			if (cooldown > 0) {
				raceCooldownDisplay.SetActive(true);
				raceCooldownDisplay.Set(cooldown);
				// Schedules Refresh for when the cooldown ends, so the panel is rebuilt at that
				// point.
				this.Reinvoke(Refresh, cooldown);

				raceButton.SetEnabled(true);
				if (DailyManager.Instance.IsCurrentRaceRepeated()) {
					raceCooldownDisplay.SetForRepeat();
				} else {
					raceCooldownDisplay.SetForNext();
					// When the race is not repeated, the reward info shows the next race,
					// replacing the SetInfo call above.
					infoDisplays.SetInfo(DailyManager.Instance.GetNextRace());
				}
			} else {
				raceCooldownDisplay.SetActive(false);
				// Cancels any cooldown refresh left pending by an earlier daily load.
				this.CancelInvoke(Refresh);

				raceButton.SetEnabled(true);
			}
		} else {
			raceCooldownDisplay.SetActive(false);
			this.CancelInvoke(Refresh);

			raceButton.SetEnabled(true);
		}

		bool showProgressBar = false;
		bool showReqDisplay = false;
		if (currentRace is InfluenceRaceData) {
			InfluenceRaceData influenceData = (currentRace as InfluenceRaceData);
			raceGroupProgressBar.SetActive(true);

			// The tiers list is zero-based while tier numbers start at 1. E.g. step 3 with MaxStep
			// 10 gives progress 0.3 and the text "3 / 10".
			int maxStep = RaceManager.Instance.tiers[currentRace.Tier - 1].influenceRaceGroup.MaxStep;
			float progress = (float)influenceData.step / maxStep;
			raceGroupProgressBar.Set(progress);
			raceGroupProgressBar.SetText(string.Format("{0} / {1}", influenceData.step, maxStep));

			rankingGroup.SetActive(true);
			this.raceButton.transform.SetLocalPositionY(raceButtonPositionDown.localPosition.y);
			showProgressBar = true;
		} else {
			rankingGroup.SetActive(false);
		}

		if (currentRace is ModifiedRaceData) {
			ModifiedRaceData modifiedData = (currentRace as ModifiedRaceData);
			raceGroupProgressBar.SetActive(true);

			requirementDisplay.text = modifiedData.maxRating.ToString();

			int maxStep = RaceManager.Instance.tiers[currentRace.Tier - 1].modifiedGroup.MaxStep;
			raceGroupProgressBar.Set(modifiedData.Progress);
			raceGroupProgressBar.SetText(string.Format("{0} / {1}", modifiedData.step.ToString(), maxStep));

			requirementLabelDisplay.RefreshWithId("map_req_modified_label");

			showReqDisplay = true;
			showProgressBar = true;
		}

		if (currentRace is LimitedRaceData) {
			LimitedRaceData limitedData = (currentRace as LimitedRaceData);
			raceGroupProgressBar.SetActive(true);

			requirementDisplay.text = CarManager.Instance.GetCar(limitedData.GetOpponent().carParams.id).displayName.ToString();

			int maxStep = RaceManager.Instance.tiers[currentRace.Tier - 1].limitedRaceGroup.MaxStep;
			raceGroupProgressBar.Set(limitedData.Progress);
			raceGroupProgressBar.SetText(string.Format("{0} / {1}", limitedData.step.ToString(), maxStep));

			requirementLabelDisplay.RefreshWithId("map_req_limited_label");

			showReqDisplay = true;
			showProgressBar = true;
		}

		if (currentRace is MasterRaceData) {
			MasterRaceData masterData = (currentRace as MasterRaceData);
			raceGroupProgressBar.SetActive(true);

			int maxStep = RaceManager.Instance.tiers[currentRace.Tier - 1].masterRaceGroup.MaxStep;
			raceGroupProgressBar.Set(masterData.Progress);
			raceGroupProgressBar.SetText(string.Format("{0} / {1}", masterData.step, maxStep));

			showProgressBar = true;
		}

		if (currentRace is BossRaceData) {
			var boss = currentRace as BossRaceData;

			var current = RaceManager.Instance.GetTierData(boss.Tier).bossRaceGroup.CurrentTotalStep;
			var max = RaceManager.Instance.GetTierData(boss.Tier).bossRaceGroup.MaxStep;

			bossProgres.Init(max, current);
			bossProgres.gameObject.SetActive(true);
		}


		// The race-kind checks above are independent of each other, and this line alone decides
		// whether the bar stays visible, overriding the SetActive(true) calls inside them.
		raceGroupProgressBar.SetActive(showProgressBar);

		requirementGroup.SetActive(showReqDisplay);

		if (currentRace is ZoneRaceData) {
			// The as-cast leaves null if the group is not a ZoneRaceGroup.
			var zoneRaceGroup = raceGroup as ZoneRaceGroup;
			rankChooser.SetActive(true);
			this.raceButton.transform.SetLocalPositionY(raceButtonPositionDown.localPosition.y);

			var playerCar = CarManager.Instance.CurrentPlayerCar;
			// A car from a lower tier is limited to Rookie, and the chooser's rank is not set from
			// the group.
			if (playerCar.Data.tier < raceGroup.Tier) {
				rankChooser.SetMaxRank(ZoneRaceData.Rank.Rookie);
			} else {
				var playerTime = playerCar.GetSimdQuarterTime();
				var race = zoneRaceGroup.GetRace(ZoneRaceData.Rank.Pro);

				// The max rank is the highest one whose target time is not Impossible against the
				// player car's simulated time: Pro is tried first, then Amateur, otherwise Rookie.
				var difficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);
				if (difficulty == RaceDifficulty.Impossible) {
					race = zoneRaceGroup.GetRace(ZoneRaceData.Rank.Amateur);
					difficulty = RaceManager.Instance.CalcRelativeDifficultyByTime(race.Tier, race.targetTime, playerTime);

					if (difficulty == RaceDifficulty.Impossible) {
						rankChooser.SetMaxRank(ZoneRaceData.Rank.Rookie);
					} else {
						rankChooser.SetMaxRank(ZoneRaceData.Rank.Amateur);
					}

				} else {
					rankChooser.SetMaxRank(ZoneRaceData.Rank.Pro);
				}

				// The selected rank comes from the rank stored on the group.
				rankChooser.SetRank(zoneRaceGroup.Rank);
			}
		} else {
			rankChooser.SetActive(false);
		}
	}

	private void ShowRequirementDisplay() {

	}

	private void HideRequirementDisplay() {
		
	}

	/// <summary>
	/// Stores the rank on the tier's zone group first, then reloads so the panel reads from that
	/// group.
	/// </summary>
	public void ZoneRankChosen(ZoneRaceData.Rank rank) {
		var zoneRaceGroup = RaceManager.Instance.GetTierData(currentTier).zoneRaceGroup;
		zoneRaceGroup.SetRank(rank);
		LoadRace(zoneRaceGroup);
	}

	public void Refresh() {
		if (!isLocked) {
			var tierData = RaceManager.Instance.GetTierData(currentTier);

			switch (currentRaceVariant) {
				case RaceVariant.Influence:
					LoadRace(tierData.influenceRaceGroup);
					break;
				case RaceVariant.Zone:
					LoadRace(tierData.zoneRaceGroup);
					break;
				case RaceVariant.Boss:
					LoadRace(tierData.bossRaceGroup);
					break;
				case RaceVariant.Daily:
					LoadRace(tierData.dailyRaceGroup);
					break;
				case RaceVariant.Modified:
					LoadRace(tierData.modifiedGroup);
					break;
				case RaceVariant.Limited:
					LoadRace(tierData.limitedRaceGroup);
					break;
				case RaceVariant.Master:
					LoadRace(tierData.masterRaceGroup);
					break;
			}
		}
	}

	/// <summary>
	/// Waits one frame at a time until BlurTexture reports the capture is ready, then opens the
	/// ranking window for the tier shown.
	/// </summary>
	private IEnumerator WaitForScreenShoot() {
		BlurTexture.Instance.TakeScreenShot();

		while (!BlurTexture.Instance.canGo) {
			yield return null;
		}
		
		var window = MenuControl.instance.rankingWindow;
		
		window.Show();
		window.SetForTier(currentTier, false);
	}

	private void ShowRankWindowAction() {
		// Started by name, so StopCoroutine with the same string can stop it.
		StartCoroutine("WaitForScreenShoot");
	}
}
