/*
 * Keeps a single CarManager that owns the catalogue of car definitions, manufacturers and decals,
 * plus the player's owned cars and the id of the current one. The Instance getter creates the
 * manager on first use on a persistent anchor, then runs SetupData, LoadPlayerCars and
 * LoadCurrentPlayerCar in that order, so saved cars are matched against an already built
 * catalogue. Purchases and selection write through SaveManager: a '.'-joined list of owned ids,
 * each car's own save, and the current car id. Pending upgrade deliveries are gathered from the
 * owned cars and fitted by a timer set to the earliest finish. Pausing or quitting turns these
 * deliveries, and cars still being delivered, into notifications.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CarManager : MonoBehaviour
{
	const string PlayerCarCountPrefsKey = "PlayerCarCount";
	const string PlayerCarBasePrefsKey = "PlayerCar";
	/// <summary>
	/// Joins owned car ids in the saved list. An id containing '.' would split into unknown ids on
	/// load, and LoadPlayerCars drops those.
	/// </summary>
	const char SaveSeparator = '.';
	const string PrefsKey = "PlayerCars";
	public bool suppressAutomaticFitting = false;

	const string CurrentCarPrefsKey = "CurrentPlayerCar";
	const string PreRaceUpgradesPrefsKey = "PreRaceUpgrades";
	/// <summary>
	/// Holds levels from RecordPreRaceUpgrades until they are restored or cleared.
	/// RestorePreRaceUpgrades reads .Value, which throws InvalidOperationException while this is
	/// null.
	/// </summary>
	public UpgradeVals? preRacePlayerUpgrades = null;

	/// <summary>
	/// BuyCar sets this when the player owns no cars yet. On load it becomes the first saved id
	/// that matches a known car.
	/// </summary>
	public string firstBoughtCar = null;
	private static CarManager instance;
	public static CarManager Instance
	{
		get
		{ 
			if( instance == null)
				Create();
			return instance;
		}
	}	

	public static void Create()
	{
		if( instance == null)
		{
			// Init runs only here, behind the null check, so the catalogue and saves load once per
			// instance.
			instance = CreationHelper.SpawnScriptInstance<CarManager>(PersistentAnchor.Get());
			instance.Init();
		}
	}

	/// <summary>
	/// Keyed by CarData.id. When GameData repeats an id, SetupData keeps only the first entry, and
	/// the same holds for manufacturers and decals.
	/// </summary>
	private Dictionary<string, CarData> cars = new Dictionary<string, CarData>();
	public Dictionary<string, Manufacturer> manufacturers = new Dictionary<string, Manufacturer>();
	/// <summary>
	/// Owned cars keyed by car id. Cars loaded from the save always have a key that is also in
	/// cars.
	/// </summary>
	private Dictionary<string, PlayerCar> playerCars = new Dictionary<string, PlayerCar>();
	private Dictionary<string, DecalData> decals = new Dictionary<string, DecalData>();
	public List<CarColorPreset> colors = new List<CarColorPreset>();
	public List<Color> decalColors = new List<Color>();

	private string currentPlayerCarId = null;

	private List<PlayerCar.DeliveryGroup> pendingDeliveries = new List<PlayerCar.DeliveryGroup>(10);

	/// <summary>
	/// The order in which AutoAdjustCurrentPlayerCar lowers upgrades, wrapping from Body back to
	/// Engine.
	/// </summary>
	private UpgradeType[] autoUpgradeOrder = 
	{
		UpgradeType.Engine, UpgradeType.Turbo, UpgradeType.Gearbox, UpgradeType.Tires, UpgradeType.Nitro, UpgradeType.Intake, UpgradeType.Body
	};

	void Init()
	{
		// LoadPlayerCars filters saved ids against cars, so SetupData must fill the catalogue
		// first.
		this.SetupData();
		this.LoadPlayerCars();
		this.LoadCurrentPlayerCar ();
	}

	void SetupData()
	{
		GameData data = GameData.instance;
		
		foreach(CarData cd in data.cars)
		{
			if(!cars.ContainsKey(cd.id))
				cars.Add(cd.id, cd);
		}

		foreach(Manufacturer m in data.manufacturers)
		{
			if(!manufacturers.ContainsKey(m.id))
				manufacturers.Add(m.id, m);
		}

		foreach(DecalData d in data.decals)
		{
			if(!decals.ContainsKey(d.id))
				decals.Add(d.id, d);
		}

		colors = new List<CarColorPreset>(data.carColors);
		decalColors = new List<Color>(data.carDecalColors);
	}

	/// <summary>
	/// Does nothing if the car is already owned. The id must be in the catalogue, or cars[id]
	/// throws after the car has been added. With skipDelivery false the car starts delivery and the
	/// current car stays as it is. With skipDelivery true the car becomes current only when
	/// setAsUsedIfSkipped is set. Cars not marked upgradable get every upgrade set to 5.
	/// SavePlayerCars then rewrites the id list and every owned car.
	/// </summary>
	public void BuyCar(string id, bool skipDelivery, int colorId = 0, bool setAsUsedIfSkipped = true)
	{
		if(!playerCars.ContainsKey(id))
		{
			// The count is checked before Add, so zero means this purchase is the player's first
			// car.
			if (GetPlayerCarCount () == 0) 
				firstBoughtCar = id;
			PlayerCar pCar = new PlayerCar();
			pCar.carId = id;
			pCar.Save(true);
			playerCars.Add(id, pCar);
			pCar.currentColorId = colorId;		
			pCar.SetCurrentDecalToDefault();
			pCar.SetCurrentPartGroupToDefault();
			if(skipDelivery)
			{
				if(setAsUsedIfSkipped)
					CurrentPlayerCar = pCar;
			}
			else
			{
				pCar.StartDelivery();
			}
			
			if(!cars[id].upgradable)
				pCar.SetAllUpgrades(5);

			pCar.SetCurrentDecalToDefault();

			SavePlayerCars();
			GameServices.TryReportCollectedCars(GetPlayerCarCount());
			
			AchievementManager.Instance.CarBought();
			
			PromotionManager.Instance.RefreshPack();
		}
	}

	public bool IsCarOwned(string id)
	{
		return playerCars.ContainsKey(id);
	}

	public bool AnyNewCars()
	{
		bool newCars = false;
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			if(c.Value.isNew)
				newCars = true;
		}
		
		return newCars;
	}

	public CarData GetCar(string id)
	{ 
		if(cars.ContainsKey(id))
			return cars[id];

		return null; 
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unknown car id, or for a manufacturer id missing from
	/// manufacturers.
	/// </summary>
	public Manufacturer GetManufacturerByCarId(string carId)
	{
		return manufacturers[cars[carId].manufacturerId];
	}

	public CarData[] GetCars(CarFilterType filter, string value, bool excludeOwned = false)
	{
		switch(filter)
		{
		case CarFilterType.Tier:
			return GetCarsByTier(value, excludeOwned);
			
		case CarFilterType.Car:
			// Unlike the tier filter, this ignores excludeOwned and buyable. For an unknown id it
			// returns an array holding one null.
			return new CarData[] {GetCar(value) };
		}
		
		return new CarData[0];
	}
	
	public CarData[] GetCarsByTier(string tierId, bool excludeOwned = true)
	{
		// int.Parse throws FormatException on a non-numeric tier id. Called directly, excludeOwned
		// defaults to true, while GetCars(filter, ...) passes false by default.
		int tier = int.Parse(tierId);
		return GetCars(delegate(CarData car) { return car.tier == tier; }, excludeOwned);
	}


	public int GetCarCountForTier(int tier, bool excludeOwned = true)
	{
		int count = 0;
		
		foreach(KeyValuePair<string, CarData> car in cars)
		{
			CarData carData = car.Value;
			bool ownedAndExcluded = excludeOwned && playerCars.ContainsKey(carData.id);
			
			if(!ownedAndExcluded && (carData.tier == tier) && carData.buyable)
				count++;
		}
		
		return count;
	}

	/// <summary>
	/// Only buyable cars pass, and their order follows the dictionary's enumeration.
	/// </summary>
	public CarData[] GetCars(Predicate<CarData> predicate, bool excludeOwned = true)
	{
		List<CarData> availCars = new List<CarData>();
		
		foreach(KeyValuePair<string, CarData> car in cars)
		{
			CarData carData = car.Value;
			bool ownedAndExcluded = excludeOwned && playerCars.ContainsKey(carData.id);
			
			if(!ownedAndExcluded && predicate(carData) && carData.buyable)
				availCars.Add(car.Value);
		}
		
		return availCars.ToArray();
	}

	/// <summary>
	/// True as soon as any current car id is stored, even one that is not in playerCars.
	/// </summary>
	public bool PlayerHasAnyCars()
	{
		return !string.IsNullOrEmpty(currentPlayerCarId);
	}
	
	public PlayerCar GetPlayerCar(string id)
	{
		if(!playerCars.ContainsKey(id))
		{
			return null;
		}
		
		return playerCars[id];
	}

	public PlayerCar[] GetPlayerCars()
	{
		PlayerCar[] pcars = new PlayerCar[playerCars.Count];
		playerCars.Values.CopyTo(pcars, 0);
		return pcars;
	}

	/// <summary>
	/// With includeDelivered false, cars still in delivery are left out.
	/// </summary>
	public PlayerCar[] GetPlayerCarsByTier(int tier, bool includeDelivered = true)
	{
		List<PlayerCar> pcars = new List<PlayerCar>();
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			if(c.Value.Data.tier == tier)
			{
				if(includeDelivered || !c.Value.IsBeingDelivered)
					pcars.Add(c.Value);
			}
		}
		
		return pcars.ToArray();
	}

	public int GetPlayerCarCount()
	{		
		return playerCars.Count;
	}

	public int GetPlayerCarCountForTier(int tier)
	{
		int count = 0;
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			if(c.Value == null)
				continue;
			if(c.Value.Data == null)
				continue;
			if(c.Value.Data.tier == tier)
				count++;
		}
		
		return count;
	}

	/// <summary>
	/// A car counts once for each entry in tiers that equals its tier.
	/// </summary>
	public int GetPlayerCarCountForTiers(int[] tiers)
	{
		int count = 0;
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			CarData cd = c.Value.Data;
			
			for(int i = 0; i < tiers.Length; i ++)
			{
				if(cd.tier == tiers[i])
					count ++;
			}
		}
		
		return count;
	}

	public int GetPlayerCarCountForManufacturer(string manuId)
	{
		int count = 0;
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			if(c.Value.Data.manufacturerId == manuId)
				count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// A car needs a rating above 0 to be picked, and on equal ratings the first car enumerated
	/// wins. If no car qualifies, the current car stays unchanged.
	/// </summary>
	public void SelectBestPlayerCarForManufacturer(string manuId)
	{
		int bestRating = 0;
		PlayerCar bestCar = null;

		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			if(c.Value.Data.manufacturerId == manuId)
			{
				int rating = c.Value.GetRating();
				
				if(rating > bestRating)
				{
					bestRating = rating;
					bestCar = c.Value;
				}
			}
		}
		
		if(bestCar != null)
			CurrentPlayerCar = bestCar;
	}
	
	/// <summary>
	/// Scores cars the same way as SelectBestPlayerCarForTiers, but skips cars still in delivery
	/// and returns the id instead of selecting it. Returns null when no car qualifies. The break
	/// stops a car being rated again once one tier entry has matched.
	/// </summary>
	public string GetBestPlayerCarForTiers(int[] tiers)
	{
		int bestRating = 0;
		PlayerCar bestCar = null;
		
		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			CarData cd = c.Value.Data;
			
			for(int i = 0; i < tiers.Length; i ++)
			{
				if(cd.tier == tiers[i])
				{
					int rating = c.Value.GetRating();
					if(rating > bestRating && !c.Value.IsBeingDelivered)
					{
						bestRating = rating;
						bestCar = c.Value;
					}
					break;
				}
			}
		}
		
		if(bestCar != null)
			return bestCar.carId;

		return null;
	}

	public void SelectBestPlayerCarForTiers(int[] tiers)
	{
		int bestRating = 0;
		PlayerCar bestCar = null;

		foreach(KeyValuePair<string, PlayerCar> c in playerCars)
		{
			CarData cd = c.Value.Data;
			
			for(int i = 0; i < tiers.Length; i ++)
			{
				if(cd.tier == tiers[i])
				{
					int rating = c.Value.GetRating();
					if(rating > bestRating)
					{
						bestRating = rating;
						bestCar = c.Value;
					}
					break;
				}
			}
		}
		
		if(bestCar != null)
			CurrentPlayerCar = bestCar;
	}

	public string CurrentPlayerCarId
	{
		get{ return currentPlayerCarId; }
		// Each assignment saves the id straight away through SaveCurrentPlayerCar.
		set
		{
			currentPlayerCarId = value;
			SaveCurrentPlayerCar();
		}
	}

	public PlayerCar CurrentPlayerCar
	{
		get
		{
			// Returns null both when no id is set and when the stored id is not owned.
			if(currentPlayerCarId == null || !playerCars.ContainsKey(currentPlayerCarId))
			{
				return null;
			}

			return playerCars[currentPlayerCarId];
		}
		set
		{
			// Assigning null throws, because the setter reads value.carId.
			currentPlayerCarId = value.carId;
			SaveCurrentPlayerCar();
		}
	}

	public CarData CurrentPlayerCarData
	{
		get { return CurrentPlayerCar == null ? null : cars[CurrentPlayerCar.carId]; }
	}

	public int CurrentPlayerCarTier
	{
		get
		{
			CarData data = CurrentPlayerCarData;
			// Tier 1 stands in when there is no current car.
			return data == null ? 1 : data.tier;
		}
	}

	public DecalData GetDecal(string id)
	{
		// Both "0" and unknown ids fall back to decal "1". That decal must be in the catalogue, or
		// decals[id] throws KeyNotFoundException.
		if(id == "0")
			id = "1";
		else if(!decals.ContainsKey(id))
			id = "1";
		
		return decals[id];
	}

	public CarDecalData GetCarDecal(string carId, string decalId)
	{
		return Array.Find(cars[carId].decals, d => d.decalId == decalId);
	}

	public CarPartGroupData GetPartGroup(string carId, string partId)
	{
		return Array.Find(cars[carId].partGroups, pg => pg.id == partId);
	}
	
	public CarColorPreset GetColor(int id)
	{
		// An id past the end returns an all-white preset, while a negative id throws from the List
		// indexer.
		if(colors.Count <= id)
		{
			return new CarColorPreset(Color.white, Color.white, Color.white);
		}
		
		return colors[id];
	}
	
	public CarColorPreset GetColor(string carId, int colorIndex)
	{
		// colorIndex indexes the car's colorIds, and that value indexes colors, with no fallback
		// for out-of-range values.
		int id = GetCar(carId).colorIds[colorIndex];
		return colors[id];
	}
	
	public Color GetDecalColor(int id)
	{
		if(decalColors.Count <= id)
		{
			return Color.white;
		}
		
		return decalColors[id];
	}
	
	/// <summary>
	/// Raises upgrades one level at a time: level 1 for each type in upOrder, then level 2 for
	/// each, and so on up to 5, checking the rating after every step. The first step that lifts the
	/// rating above targetRating is undone, and the search stops there. A desiredEngine pins the
	/// Engine level and drops Engine from the sweep. A target at or above ratingMax returns
	/// UpgradeVals.GetMax(), and an unknown car returns new UpgradeVals(). Example: all types at
	/// level 1 rate 120, and Engine at 2 rates 123 against a target of 121, so Engine goes back to
	/// 1 and the result is all 1s.
	/// </summary>
	public UpgradeVals GetUpgradesUnderRating(string carId, int targetRating, int? desiredEngine = null)
	{
		UpgradeVals upgrades = new UpgradeVals();
		
		if(cars.ContainsKey(carId))
		{
			CarData car = cars[carId];
			
			if(targetRating < car.ratingMax)
			{
				UpgradeType[] upOrder = {UpgradeType.Engine, UpgradeType.Turbo, UpgradeType.Gearbox, UpgradeType.Tires, UpgradeType.Nitro, UpgradeType.Intake, UpgradeType.Body };
				int startIndex = desiredEngine != null ? 1 : 0;

				if(desiredEngine != null)
					upgrades[UpgradeType.Engine] = (int)desiredEngine;
				
				bool finished = false;
				
				for(int lvl = 1; lvl < 6 && !finished; lvl++)
				{
					for(int i = startIndex; i < upOrder.Length && !finished; i ++)
					{
						UpgradeType type = upOrder[i];
						int lastLvl = upgrades[type];
						upgrades[type] = lvl; 
						
						int rating = car.GetUpgradedRating(upgrades);
						
						if(rating > targetRating)
						{
							upgrades[type] = lastLvl;
							finished = true;
						}
					}
				}
			}
			else
			{
				upgrades = UpgradeVals.GetMax();
			}
		}
		
		return upgrades;
	}

	/// <summary>
	/// Rebuilds the pending list from scratch out of every owned car, then reschedules the fitting
	/// timer.
	/// </summary>
	public void RefreshPendingDeliveries()
	{
		pendingDeliveries.Clear();

		foreach(KeyValuePair<string, PlayerCar> car in playerCars)
		{
			car.Value.AddPendingDeliveriesTo(pendingDeliveries);
		}

		RefreshPendingDeliveryTime();
	}

	private void RefreshPendingDeliveryTime(bool refreshTimes = false)
	{
		// Cancels any earlier scheduled fit before scheduling the earliest remaining delivery.
		this.CancelInvoke(FitPendingUpgrades);
		
		if(pendingDeliveries.Count > 0)
		{
			int timeTill = int.MaxValue;
			
			foreach(PlayerCar.DeliveryGroup delivery in pendingDeliveries)
			{
				// With refreshTimes set, each delivery's remaining seconds are read again from its
				// car, because the stored times grow stale once time has passed.
				if(refreshTimes)
				{
					PlayerCar car = GetPlayerCar(delivery.id);
					delivery.time = car.UpgradeDeliverySeconds(delivery.type);
				}
				// Example: deliveries with 30 and 120 seconds left schedule a fit in 30 seconds.
				timeTill = Mathf.Min(timeTill, delivery.time);
			}
			
			if(timeTill != int.MaxValue)
				this.Invoke(FitPendingUpgrades, timeTill);
		}
	}

	private void FitPendingUpgrades()
	{
		if(suppressAutomaticFitting)
		{
			// While fitting is suppressed, the check repeats every 10 seconds instead.
			this.Reinvoke(FitPendingUpgrades, 10.0f);
			
			return;
		}

		// Removals are collected first, because removing from pendingDeliveries while enumerating
		// it would throw.
		List<PlayerCar.DeliveryGroup> deliveriesToRemove = new List<PlayerCar.DeliveryGroup>();

		foreach(PlayerCar.DeliveryGroup delivery in pendingDeliveries)
		{
			PlayerCar car = GetPlayerCar(delivery.id);
			
			if(!car.IsUpgradeBeingDelivered(delivery.type))
			{
				car.SetUsedUpgradeStageToOwned(delivery.type);
				deliveriesToRemove.Add(delivery);
			}
		}

		foreach(PlayerCar.DeliveryGroup delivery in deliveriesToRemove)
		{
			pendingDeliveries.Remove(delivery);
		}

		if(pendingDeliveries.Count > 0)
			RefreshPendingDeliveryTime(true);
	}

	/// <summary>
	/// Lowers the current car's upgrades one level at a time, cycling through autoUpgradeOrder and
	/// skipping types already at 0, until Rating is at or below underRating. The new levels are
	/// then applied to the car. The loop is capped at 100 steps, and skipped types count toward the
	/// cap, so a car that cannot go low enough keeps the levels reached by then. Example: a rating
	/// of 130 against 125 drops Engine, then Turbo, and so on, until the rating first reaches 125.
	/// CurrentPlayerCar must not be null.
	/// </summary>
	public void AutoAdjustCurrentPlayerCar(int underRating)
	{
		CarParams cp = CurrentPlayerCar.GetParams();
		
		int count = 0, i = 0;
		
		while(cp.Rating > underRating && count < 100)
		{
			UpgradeType upType = autoUpgradeOrder[i % autoUpgradeOrder.Length];

			if(cp.upgradeLevels[upType] > 0)
			{
				cp.upgradeLevels[upType] --;
				// Changing upgradeLevels directly does not mark the params dirty, so Refresh is
				// needed or Rating returns the old value.
				cp.Refresh();
				
				if(cp.Rating <= underRating)
					break;
			}
			i ++;
			count ++;
		}
		
		CurrentPlayerCar.SetAllUpgrades(cp.upgradeLevels);
	}

	public void RecordPreRaceUpgrades()
	{
		preRacePlayerUpgrades = CurrentPlayerCar.GetUsedUpgrades();
	}

	public void ClearPreRaceUpgrades()
	{
		preRacePlayerUpgrades = null;
	}

	public void RestorePreRaceUpgrades()
	{
		CurrentPlayerCar.SetAllUpgrades(preRacePlayerUpgrades.Value);
		preRacePlayerUpgrades = null;
	}

	#region Saving
	public void Load()
	{
		this.LoadCurrentPlayerCar();
		this.LoadPlayerCars();
	}

	public void SaveCurrentPlayerCar()
	{
		SaveManager.Instance.SetString(CurrentCarPrefsKey, currentPlayerCarId);
	}

	public void LoadCurrentPlayerCar()
	{
		currentPlayerCarId = SaveManager.Instance.GetString(CurrentCarPrefsKey);
	}

	/// <summary>
	/// Ids that are not in the catalogue are dropped. A repeated id is counted once, but it is
	/// loaded again and replaces the earlier load. If the saved list is empty, firstBoughtCar keeps
	/// its previous value. FitNewUpgrades then runs on each loaded car.
	/// </summary>
	public void LoadPlayerCars()
	{
		playerCars.Clear();
		
		string savedCars = SaveManager.Instance.GetString(PrefsKey);
		int carCount = 0;
		if(!string.IsNullOrEmpty(savedCars))
		{
			string[] carTokens = savedCars.Split(SaveSeparator);
			
			foreach(string carId in carTokens)
			{
				if(cars.ContainsKey(carId))
				{
					if(!playerCars.ContainsKey(carId))
					{
						if(carCount == 0)
							firstBoughtCar = carId;
						carCount ++;
					}
					playerCars[carId] = PlayerCar.Load(carId);
				}
			}
		}

		foreach(KeyValuePair<string, PlayerCar> p in playerCars)
		{
			p.Value.FitNewUpgrades();
		}
	}

	public void SavePlayerCars()
	{
		// Example: owned cars "12" and "7" save as "12.7", in dictionary order, and each car also
		// writes its own save.
		StringBuilder sb = new StringBuilder();
		
		foreach(KeyValuePair<string, PlayerCar> playerCar in playerCars)
		{
			sb.Append(playerCar.Key).Append(SaveSeparator);
			playerCar.Value.Save(false);
		}
		
		sb.RemoveLast(); // Remove the last separator
		
		SaveManager.Instance.SetString(PrefsKey, sb.ToString());
	}
	#endregion
		
	/// <summary>
	/// Sets a widget timer and a local notification for each pending upgrade delivery and each car
	/// still in delivery. Each one is keyed by its notification id and is due after its remaining
	/// seconds from now.
	/// </summary>
	private void SetNotifications()
	{
		RefreshPendingDeliveries();
		foreach(PlayerCar.DeliveryGroup delivery in pendingDeliveries)
		{
			string identifier = delivery.GetNotifId();

			GraphicalNotifications.SetTimer(identifier, StringManager.Get("widget_upgrade_label"), StringManager.Get("widget_upgrade_full_label"), delivery.time);
			Notifications.CreateNotification(identifier, DateTime.Now.AddSeconds(delivery.time), string.Format(StringManager.Get("notif_upg"), GetUpgradeName(delivery.type)), string.Empty);
		}
		
		foreach(KeyValuePair<string, PlayerCar> p in playerCars)
		{		
			PlayerCar pCar = p.Value;
			
			if(pCar.IsBeingDelivered)
			{
				string identifier = pCar.GetNotifId();

				GraphicalNotifications.SetTimer(identifier, StringManager.Get("widget_car_label"), StringManager.Get("widget_car_full_label"), pCar.DeliverySeconds);
				Notifications.CreateNotification(identifier, DateTime.Now.AddSeconds(pCar.DeliverySeconds), string.Format(StringManager.Get("notif_car"), pCar.Data.displayName), string.Empty);
			}
		}
	}

	private string GetUpgradeName(UpgradeType type)
	{
		string nameId = "upgrade_name_engine";
		
		switch(type)
		{
		case UpgradeType.Engine: nameId = "upgrade_name_engine"; break;
		case UpgradeType.Turbo: nameId = "upgrade_name_turbo"; break;
		case UpgradeType.Intake: nameId = "upgrade_name_intake"; break;
		case UpgradeType.Nitro: nameId = "upgrade_name_nitro"; break;
		case UpgradeType.Body: nameId = "upgrade_name_body"; break;
		case UpgradeType.Tires: nameId = "upgrade_name_tiers"; break;
		case UpgradeType.Gearbox: nameId = "upgrade_name_gearbox"; break;
		}
		
		return StringManager.Get(nameId);
	}
	
	/// <summary>
	/// Does nothing while Global suppresses pause events. On resume, upgrades whose delivery
	/// finished while away are fitted from the old pending list before the list is rebuilt, and
	/// then finished car deliveries are reported. On pause, notifications are scheduled.
	/// </summary>
	private void OnApplicationPause(bool paused) 
	{	
		if(Global.PauseEventSuppressed())
			return;

		if(!paused)
		{
			FitPendingUpgrades();
			RefreshPendingDeliveries();

			ReportCarDeliveriesToAnalytics();
		}
		else
		{
			SetNotifications();
		}

	}	

	void OnApplicationQuit() 
	{
		SetNotifications();
	}

	public void ReportCarDeliveriesToAnalytics()
	{
		foreach(KeyValuePair<string, PlayerCar> carKeyVal in playerCars)
		{
			PlayerCar car = carKeyVal.Value;
			// Both flags are cleared so that the next call does not report the same car again.
			// Example: a finished tier 3 car sends "tier3_wait_finish" with end = 1.
			if((car.deliveryWasActive && !car.IsBeingDelivered) || car.reportToAnalytics)
			{
				car.deliveryWasActive = false;
				car.reportToAnalytics = false;

				string identifier = "tier" + car.Data.tier + "_wait_finish";
				Dictionary<string,object> attrs = new Dictionary<string,object>();
				attrs.Add("end", 1);
				Analytics.ReportEvent (identifier, attrs);
			}
		}
	}

	/// <summary>
	/// Picks the first owned car in enumeration order. With no cars, pCar stays null, and the
	/// setter throws.
	/// </summary>
	public void DebugSetPlayerCar()
	{
		PlayerCar pCar = null;
		foreach(KeyValuePair<string, PlayerCar> pc in playerCars)
		{
			pCar = pc.Value;
			break;
		}
		
		CurrentPlayerCar = pCar;
	}

	public void DebugPrintAllCars()
	{
	}

	public static string GetTag()
	{
		return "[CarManager] ";
	}
}
