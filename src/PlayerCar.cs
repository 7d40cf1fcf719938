/*
 * Keeps one car's player-specific state: per-type upgrade levels and deliveries, colors, decals,
 * part groups, plate text and best times. It persists all of this as one delimited string under a
 * per-car key through SaveManager. Static car definitions come lazily from CarManager via Data,
 * and queries such as rating, stats, gear thresholds and engine profile combine them with
 * upgradeStatuses. Mutators set hasChanges or force Save, and Save writes only in those cases. The
 * setters that change used upgrade levels also clear the cached simdQuarterTime so it gets
 * recomputed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

/// <summary>
/// Player car holds the unique data for a car the player has.
/// </summary>
public class PlayerCar
{

	#region Types//=========================================================

	/// <summary>
	/// One pending upgrade delivery: the car id, the upgrade type and the remaining seconds
	/// captured when the group was created.
	/// </summary>
	[Serializable]
	public class DeliveryGroup
	{
		public string id;
		public UpgradeType type;
		public int time;

		public DeliveryGroup(string id, UpgradeType type, int time) {
			this.id = id;
			this.type = type;
			this.time = time;
		}

		public DeliveryGroup() {
		}

		/// <summary>
		/// Builds a notification key from the car id and the type name. For example, car "01" with
		/// Engine gives "upgnotif 01 Engine".
		/// </summary>
		public string GetNotifId() {
			return "upgnotif " + id + " " + type;
		}

		public override string ToString() {
			return string.Format("[DeliveryGroup: id={0}, type={1}, time={2}]", id, type, time);
		}
	}

	#endregion//=========================================================

	#region Constants//=====================================================

	/// <summary>
	/// Field separator of the save string. LoadFromString splits on the same character written as a
	/// literal, so both must change together.
	/// </summary>
	const char SaveSeparator = ';';
	const char UpgradeSaveSeparator = ',';
	const string BasePrefsKey = "PC_";
	/// <summary>
	/// Written as field 0 of the save string. LoadFromString does not read it back.
	/// </summary>
	const int SaveVersion = 1;

	#endregion//============================================================

	#region Fields//========================================================

	public string carId = "01";//id of the car's data
	public bool owned = false;//true if player owns the car

	/// <summary>
	/// SetupUpgrades fills this with one entry per UpgradeType value, so the indexers used
	/// throughout never miss a key.
	/// </summary>
	public Dictionary<UpgradeType, CarUpgradeStatus> upgradeStatuses;

	/// <summary>
	/// The moment the car's own delivery finishes. DeliverySeconds derives the remaining time from
	/// it.
	/// </summary>
	private DateTime deliveryDate;

	public int currentDecalColorId;
	public int currentColorId;//id to point to currentColor

	public bool hasChanges;//has any unsaved changed
	private string currentDecalId;

	public BestTimePair bestTime = new BestTimePair();

	public List<string> ownedDecals = new List<string>();
	private string currentPartGroupId;
	public List<string> ownedPartGroups = new List<string>();
	public int decalPromptCounter = 1;

	private CarData data;
	public string customPlateText;
	public bool isNew = false;//considered new (NOT new system)
	public int? simdQuarterTime;
	public bool deliveryWasActive = false;//to view if there was some kind of delivery in progress and was finished - send analytics event
	public bool reportToAnalytics = false;

	#endregion//============================================================

	#region Init//==========================================================

	public PlayerCar() {
		Init();
	}

	public PlayerCar(string savedCarData)
	{
		Init();
		LoadFromString(savedCarData, string.Empty);
	}

	/// <summary>
	/// With empty saved data and a non-empty id, LoadFromString creates a fresh owned car with that
	/// id.
	/// </summary>
	public PlayerCar(string savedCarData, string id)
	{
		Init();
		LoadFromString(savedCarData, id);
	}

    /// <summary>
    /// Must run before LoadFromString so that loaded statuses have entries to fill.
    /// </summary>
    public void Init() {
        SetupUpgrades();
    }

	void SetupUpgrades() {
		upgradeStatuses = new Dictionary<UpgradeType, CarUpgradeStatus>();

		foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType))) {
			upgradeStatuses.Add(type, new CarUpgradeStatus());
		}

	}

    #endregion//============================================================
    #region Properties//=========================================================

    /// <summary>
    /// Returns the seconds left until deliveryDate, clamped at zero and floored: 12.7 seconds left
    /// gives 12, and a past date gives 0. Setting it schedules the date that many seconds ahead.
    /// </summary>
    public int DeliverySeconds {

        get {
            float time = (float)(this.deliveryDate - DateTime.Now).TotalSeconds;
            time = Mathf.Clamp(time, 0, int.MaxValue);
            return Mathf.FloorToInt(time);
        }

		set { deliveryDate = DateTimeStore.Now.AddSeconds(value); }
    }
		
    public bool IsBeingDelivered {
        get { return this.DeliverySeconds > 0; }
    }

	/// <summary>
	/// Looks up the car definition by carId on first access and caches it. Later changes to carId
	/// do not refresh it.
	/// </summary>
	public CarData Data {
		get {
			if (data == null) {
				data = CarManager.Instance.GetCar(this.carId);
			}
			return data;
		}
	}

    #endregion//=================================================================

    #region Car methods//===================================================

	/// <summary>
	/// Rating is ratingBase plus, for each upgrade type, the rating the car data assigns to that
	/// type's used level.
	/// </summary>
	public int GetRating() {
		CarData data = this.Data;
		int rating = data.ratingBase;

		foreach (var status in this.upgradeStatuses) {
			rating += data.GetUpgradeRating(status.Key, status.Value.UsedLevel);
		}

		return rating;
	}

	/// <summary>
	/// Computes the same sum with overrideLevel substituted for one type. This gives the rating at
	/// another level without changing any state.
	/// </summary>
	public int GetRating(UpgradeType overrideUpgradeType, int overrideLevel) {
		CarData data = this.Data;
		int rating = data.ratingBase;

		foreach (var status in this.upgradeStatuses) {
			if (status.Key == overrideUpgradeType) {
				rating += data.GetUpgradeRating(status.Key, overrideLevel);
			} else {
				rating += data.GetUpgradeRating(status.Key, status.Value.UsedLevel);
			}
		}

		return rating;
	}

	/// <summary>
	/// Returns the next stage the player may buy: one above the unlocked level, capped at 5. While
	/// that type is still being delivered, it returns the unlocked level itself. Example: unlocked
	/// 2 with no delivery gives 3, and unlocked 5 gives 5.
	/// </summary>
	public int GetMaxAvailableUpgradeStage(UpgradeType upgradeType) {
		CarUpgradeStatus status = upgradeStatuses[upgradeType];

		int stage = status.UnlockedLevel;

		if (status.DeliverySeconds == 0) {
			stage = Mathf.Clamp(stage + 1, 0, 5);
		}

		return stage;
	}

	public int GetUsedUpgradeStage(UpgradeType upgradeType) {
		return this.upgradeStatuses[upgradeType].UsedLevel;
	}

	/// <summary>
	/// With withDelivered false, a level still in delivery is not counted: unlocked 3 with time
	/// remaining gives 2.
	/// </summary>
	public int GetMaxOwnedStage(UpgradeType upgradeType, bool withDelivered = true) {
		if (withDelivered) {
            return this.upgradeStatuses[upgradeType].UnlockedLevel;
        } else {
			CarUpgradeStatus status = upgradeStatuses[upgradeType];

			int stage = status.UnlockedLevel;

			if (status.DeliverySeconds != 0) {
				stage = Mathf.Clamp(stage - 1, 0, 5);
			}

			return stage;
		}
	}

	/// <summary>
	/// Unlocks newLevel, which also indexes the group's upgrades array. If that upgrade has a
	/// delivery delay and forceNoDelivery is false, only a delivery timer starts and the used level
	/// stays put. Otherwise the level is fitted at once and the cached time is cleared. Reaching
	/// level 5 reports to AchievementManager, and the change is then saved.
	/// </summary>
	public void SetOwnedUpgradeStage(UpgradeType upgradeType, int newLevel, bool forceNoDelivery = false){
		this.upgradeStatuses[upgradeType].UnlockedLevel = newLevel;

		Upgrade data = this.Data.upgradeGroups[upgradeType].upgrades[newLevel];
		if (data.HasDelivery() & !forceNoDelivery) {
			this.upgradeStatuses[upgradeType].SetDelivery(data.deliveryDelay);
		} else {
			this.upgradeStatuses[upgradeType].UsedLevel = newLevel;
			ResetSimdQuarterTime();
		}


		if (newLevel == 5) {
			AchievementManager.Instance.MaxLevelUpgradeBought(upgradeType);
		}

		hasChanges = true;

		Save();
	}

	/// <summary>
	/// Sets both the unlocked and used levels of every type to the same level, without starting
	/// deliveries or reporting achievements.
	/// </summary>
	public void SetAllUpgrades(int level) {
		foreach (var status in upgradeStatuses) {
			status.Value.UnlockedLevel = level;
			status.Value.UsedLevel = level;
		}

		ResetSimdQuarterTime();

		hasChanges = true;
		this.Save();
	}

	/// <summary>
	/// Changes only used levels, reading each type's level from upgradeVals. Unlocked levels stay
	/// unchanged.
	/// </summary>
	public void SetAllUpgrades(UpgradeVals upgradeVals) {
		foreach (var status in upgradeStatuses) {
			status.Value.UsedLevel = upgradeVals[status.Key];
		}
        
		ResetSimdQuarterTime();

		hasChanges = true;
		this.Save();
	}

	public void SetUsedUpgradeStage(UpgradeType upgradeType, int newLevel) {
		this.upgradeStatuses[upgradeType].UsedLevel = newLevel;
		ResetSimdQuarterTime();
		hasChanges = true;
		this.Save();
	}

	public void SetUsedUpgradeStageToOwned(UpgradeType upgradeType) {
		this.upgradeStatuses[upgradeType].UsedLevel = upgradeStatuses[upgradeType].UnlockedLevel;
		ResetSimdQuarterTime();
		hasChanges = true;
		this.Save();
	}

    /// <summary>
    /// Schedules the car's own delivery from the data's deliveryTime, rounded to whole seconds. It
    /// marks changes without saving, so the next Save writes them.
    /// </summary>
    public void StartDelivery(){
        this.DeliverySeconds = Mathf.RoundToInt(this.Data.deliveryTime);
        deliveryWasActive = true;
        hasChanges = true;
    }

    public void SkipDelivery(){
        this.DeliverySeconds = 0;
        deliveryWasActive = false;
        hasChanges = true;
		this.Save();
    }

	public bool IsUpgradeBeingDelivered(UpgradeType upgradeType, int level = 0) {
		return upgradeStatuses[upgradeType].DeliverySeconds > 0;
	}

	public int UpgradeDeliverySeconds(UpgradeType upgradeType, int level = 0) {
		return upgradeStatuses[upgradeType].DeliverySeconds;
	}

	public void SkipUpgradeDelivery(UpgradeType upgradeType) {
		upgradeStatuses[upgradeType].DeliverySeconds = 0;

		hasChanges = true;
		this.Save();
	}
  
	/// <summary>
	/// Checks each upgrade group in the car data that is neither maxed nor in delivery. For each,
	/// it tests whether the next level's price can be paid in cash or in premium currency. The
	/// first affordable group ends the search.
	/// </summary>
	public bool CanAffordAnyUpgrade() {
		CarData data = this.Data;
		bool canAfford = false;
		foreach (KeyValuePair<UpgradeType, UpgradeGroup> group in data.upgradeGroups) {
			CarUpgradeStatus status = this.upgradeStatuses[group.Key];
			if (status.UnlockedLevel < 5 && !status.IsBeingDelivered) {
				Price price = data.GetUpgrade(group.Key, status.UnlockedLevel + 1).price;
				if (PlayerData.CanSpendCash(price.Cash) || PlayerData.CanSpendPremium(price.PremiumCurrency)) {
					canAfford = true;
					break;
				}
			}
		}

		return canAfford;
	}

	/// <summary>
	/// Returns true only when every type's unlocked level is 5. An empty status table also gives
	/// true.
	/// </summary>
	public bool IsUpgradedToMax() {
		bool maxed = true;
		foreach (KeyValuePair<UpgradeType, CarUpgradeStatus> pair in upgradeStatuses) {
			if (pair.Value.UnlockedLevel != 5) {
				maxed = false;
			}
		}

		return maxed;
	}
	
	/// <summary>
	/// Snapshot of appearance and used upgrade levels. GetSimdQuarterTime computes its value from
	/// these parameters.
	/// </summary>
	public CarParams GetParams() {
		CarParams args = new CarParams();
		args.SetColorId(this.currentColorId);
		args.id = this.carId;
		args.decalId = this.currentDecalId;
		args.decalColorId = this.currentDecalColorId;
		args.upgradeLevels = GetUsedUpgrades();
		args.partGroupId = currentPartGroupId;
		return args;
	}

	/// <summary>
	/// Starts from the car's base stats and adds the statChange of every level from 0 through the
	/// used level. For example, used level 2 adds levels 0, 1 and 2.
	/// </summary>
	public StatGroup GetCurrentStats() {
		CarData data = this.Data;
		StatGroup stats = data.stats;

		foreach (var status in upgradeStatuses) {
			for (int i = 0; i <= status.Value.UsedLevel; i++) {
				stats += data.upgradeGroups[status.Key].upgrades[i].statChange;
			}
		}

		return stats;
	}

	/// <summary>
	/// Thresholds come from the gearbox upgrade at the currently used gearbox level.
	/// </summary>
	public int[][] GetCurrentGearThresholds() {
		GearboxUpgrade gData = this.Data.GetUpgrade(UpgradeType.Gearbox, this.GetUsedUpgradeStage(UpgradeType.Gearbox)) as GearboxUpgrade;
		return gData.GetThresholds();
	}

	public EngineProfile GetCurrentEngineProfile() {
		return this.Data.GetEngineProfile(this.GetUsedUpgradeStage(UpgradeType.Engine));
	}

    public UpgradeVals GetUsedUpgrades() {
        UpgradeVals upgradeVals;
        upgradeVals = new UpgradeVals();
        foreach(KeyValuePair<UpgradeType, CarUpgradeStatus> pair in this.upgradeStatuses) {
            upgradeVals[pair.Key] = pair.Value.UsedLevel;
        }
        return upgradeVals;
    }
	
	public bool HasAnyNewUpgrades() {
		bool any = false;

		foreach (var status in this.upgradeStatuses) {
			if (status.Value.isNew) {
				any = true;
			}
		}

		return any;
	}

	/// <summary>
	/// Returns the last type in dictionary order that is marked new, or null when none is.
	/// </summary>
	public UpgradeType? GetNewUpgrade() {

		UpgradeType? type = null;

		foreach (var status in this.upgradeStatuses) {
			if (status.Value.isNew) {
				type = status.Key;
			}
		}

		return type;
	}

	/// <summary>
	/// Fits every new upgrade at its unlocked level. hasChanges is set only if one was found, so
	/// Save writes only then. The cached time is cleared regardless.
	/// </summary>
	public void FitNewUpgrades() {
		foreach (var status in this.upgradeStatuses) {
			if (status.Value.isNew) {
				status.Value.UsedLevel = status.Value.UnlockedLevel;
				hasChanges = true;
			}
		}

		ResetSimdQuarterTime();

		this.Save();
	}

	public void AddPendingDeliveriesTo(List<DeliveryGroup> pendingDeliveries) {
		foreach (var status in this.upgradeStatuses) {
			if (status.Value.IsBeingDelivered) {
				pendingDeliveries.Add(new DeliveryGroup(this.carId, status.Key, status.Value.DeliverySeconds));
			}
		}
	}

	#endregion//=================================================================

	#region Decal methods//==================================================

	public string GetCurrentDecalId() {
		return this.currentDecalId;
	}

	public string[] GetOwnedDecals() {
		return ownedDecals.ToArray();
	}

	public int GetOwnedDecalCount() {
		return ownedDecals.Count;
	}

	/// <summary>
	/// The first decal in the car data counts as the default. It is treated as owned without being
	/// in ownedDecals.
	/// </summary>
	public CarDecalData GetDefaultDecal() {
		return this.Data.decals[0];
	}

	/// <summary>
	/// Duplicate ids are ignored. A new id forces a save.
	/// </summary>
	public void UnlockDecal(string id) {
		if (!ownedDecals.Contains(id)) {
			ownedDecals.Add(id);
			this.Save(true);
		}
	}

	/// <summary>
	/// Ids that are neither owned nor the default are ignored, but a forced save happens either
	/// way.
	/// </summary>
	public void SetCurrentDecal(string id) {
		if (ownedDecals.Contains(id) || Data.decals[0].decalId == id) {
			this.currentDecalId = id;
		}

		this.Save(true);
	}

	public void SetCurrentDecalToDefault() {
		SetCurrentDecal(Data.decals[0].decalId);
	}

	public bool IsDecalOwned(string id) {
		return ownedDecals.Contains(id) || Data.decals[0].decalId == id;
	}

	#endregion//==============================================

	#region Color methods//==================================================
	
	public void SetColorId(int id) {
		currentColorId = id;

		this.Save(true);
	}

	public void SetDecalColorId(int id) {
		this.currentDecalColorId = id;

		this.Save(true);
	}

	public CarColorPreset GetColor() {
		return CarManager.Instance.GetColor(currentColorId);
	}

	#endregion//==============================================

	#region Plates methods//==================================================

	public void SetCustomPlateText(string text) {
		this.customPlateText = text;
		this.Save();
	}

	#endregion//==============================================

	#region PartGroups methods//==================================================

	/// <summary>
	/// Returns true when the player owns no decals and the car offers more than one.
	/// </summary>
	public bool NeedsCustomization() {
		return GetOwnedDecalCount() == 0 && Data.decals.Length > 1;
	}

    public string GetDefaultPartGroupId() {
        return Data.GetDefaultPartGroupId();
	}

	public string GetCurrentPartGroupId() {
		return this.currentPartGroupId;
	}

	public bool IsPartGroupOwned(string id) {
		return ownedPartGroups.Contains(id) || id == GetDefaultPartGroupId();
	}

	public void UnlockPartGroup(string id) {
		this.ownedPartGroups.Add(id);
		this.Save(true);
	}

	public void SetCurrentPartGroup(string id) {
		this.currentPartGroupId = id;
		this.Save(true);
	}

	public void SetCurrentPartGroupToDefault() {
        if (Data.HasPartGroups()) {
            SetCurrentPartGroup(GetDefaultPartGroupId());
        }
	}

    #endregion//==============================================

    #region Simd methods//==================================================

    /// <summary>
    /// Computed lazily with GetSimTime(false, false) on the current params. The value is kept until
    /// a used-level change resets it.
    /// </summary>
    public int GetSimdQuarterTime() {
        if (!simdQuarterTime.HasValue) {
            simdQuarterTime = GetParams().GetSimTime(false, false);
        }

        return simdQuarterTime.Value;
    }

    void ResetSimdQuarterTime() {
        simdQuarterTime = null;
    }

    #endregion//============================================================

    #region Record methods//================================================

    /// <summary>
    /// Saves only when bestTime accepts the time as a new best for that distance.
    /// </summary>
    public bool TrySettingBestTime(RaceDistance distance, int time) {
		bool newBest = bestTime.TrySetBest(distance, time);

		if (newBest) {
			Save(true);
		}

		return newBest;
	}

	#endregion//============================================================

	#region Save/Load//=====================================================

	/// <summary>
	/// Reads the string stored under PC_ plus id. Empty data yields a new owned car with that id.
	/// </summary>
	public static PlayerCar Load(string id) {
		return new PlayerCar(SaveManager.Instance.GetString(GetPrefsKey(id)), id);
	}

	/// <summary>
	/// Fields are read by position: 1 car id, 2 owned as "1", 3 color, 4 upgrade statuses, 5
	/// delivery ticks or "0", 6 decal, 7 owned decals, 8 decal color, 9 owned part groups, 10 part
	/// group, 11 best times. Field 0 holds the version. This order must match GetSaveString.
	/// </summary>
	private void LoadFromString(string savedCarData, string id = "") {
		if (!string.IsNullOrEmpty(savedCarData)) {
			string[] saves = savedCarData.Split(';');
			this.carId = saves[1];
			this.owned = saves[2] == "1";
			this.currentColorId = int.Parse(saves[3]);

			LoadUpgradeStatuses(saves[4]);

			// A stored date that has already passed means the delivery ended after the save, so
			// the car is flagged as new and for analytics. With no delivery, the date is set to
			// now, which gives zero seconds.
			bool hasDelivery = saves[5] != "0";
			deliveryDate = hasDelivery ? new DateTime(long.Parse(saves[5])) : DateTime.Now;

			if (hasDelivery && DeliverySeconds <= 0) {
				isNew = true;
				reportToAnalytics = true;
			}

			this.currentDecalId = saves[6];
			this.ownedDecals = !string.IsNullOrEmpty(saves[7]) ? new List<string>(saves[7].Split(',')) : new List<string>();
			this.currentDecalColorId = int.Parse(saves[8]);
			this.ownedPartGroups = !string.IsNullOrEmpty(saves[9]) ? new List<string>(saves[9].Split(',')) : new List<string>();
			this.currentPartGroupId = saves[10];
			if (!string.IsNullOrEmpty(saves[11])) {
				this.bestTime = new BestTimePair(saves[11]);
            }
		} else if (!string.IsNullOrEmpty(id)) {
			carId = id;
			owned = true;
			currentDecalId = "1";//default (not downloaded) decal
		}
	}

	/// <summary>
	/// Reads alternating type-number and status tokens. For example, "0,a,1,b" loads status a into
	/// type 0. Type numbers with no entry in upgradeStatuses are skipped.
	/// </summary>
	private void LoadUpgradeStatuses(string saveString) {
		string[] allKeysAndValues = saveString.Split(',');

		for (int i = 0; i < allKeysAndValues.Length; i+= 2) {
			UpgradeType key = (UpgradeType)int.Parse(allKeysAndValues[i]);
			if (upgradeStatuses.ContainsKey(key)) {
				upgradeStatuses[key].Load(allKeysAndValues[i + 1]);
			}
		}
	}

	/// <summary>
	/// Writes only when there are unsaved changes or force is true, then clears hasChanges.
	/// </summary>
	public void Save(bool force = false) {
		if (hasChanges || force) {
			SaveManager.Instance.SetString(GetPrefsKey(), GetSaveString());

			hasChanges = false;
		}
	}

	/// <summary>
	/// Writes fields in the positional order LoadFromString reads. Delivery ticks are written only
	/// while the car is still being delivered; otherwise it writes 0.
	/// </summary>
	public string GetSaveString() {

		var builder = new StringBuilder();
		builder.Append(SaveVersion).Append(SaveSeparator);
		builder.Append(carId).Append(SaveSeparator);
		builder.Append(owned.ToBit()).Append(SaveSeparator);
		builder.Append(currentColorId).Append(SaveSeparator);
		AppendUpgradeStatuses(builder);
		builder.Append(SaveSeparator);
		builder.Append(this.IsBeingDelivered ? deliveryDate.Ticks : 0).Append(SaveSeparator);
		builder.Append(currentDecalId).Append(SaveSeparator);
		if (ownedDecals.Count > 0) {
			for (int i = 0; i < ownedDecals.Count; i++) {
				builder.Append(ownedDecals[i]).Append(',');
			}
			builder.RemoveLast();
		} 
		builder.Append(SaveSeparator);
		
		builder.Append(currentDecalColorId).Append(SaveSeparator);
		if (ownedPartGroups.Count > 0) {
			for (int i = 0; i < ownedPartGroups.Count; i++) {
				builder.Append(ownedPartGroups[i]).Append(',');
			}
			builder.RemoveLast();
		} 
		builder.Append(SaveSeparator);
		builder.Append(currentPartGroupId).Append(SaveSeparator);
		builder.Append(bestTime.ToSaveString());

		return builder.ToString();
	}

	/// <summary>
	/// Writes each entry as type number, separator, then status text, matching the pairs
	/// LoadUpgradeStatuses reads back.
	/// </summary>
	private void AppendUpgradeStatuses(StringBuilder builder) {
		if (upgradeStatuses.Count > 0) {
			foreach (var status in upgradeStatuses) {
				builder.Append((int) status.Key).Append(UpgradeSaveSeparator).AppendExtended(status.Value).Append(UpgradeSaveSeparator);
			}
			builder.RemoveLast();
		} 
	}

	public string GetNotifId() {
		return "carnotif" + carId;
	}

	public string GetPrefsKey() {
		return BasePrefsKey + carId;
	}

	public static string GetPrefsKey(string id){
		return BasePrefsKey + id;
	}

	public static string GetTag() {
		return "[PlayerCar] ";
	}

	public static string GetTag(string index) {
		return "[PlayerCar (" + index + ")] ";
	}

    #endregion//============================================================

}
