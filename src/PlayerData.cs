/*
 * Keeps the player's wallet, fuel, level and flags (PlayerData), per-distance best times
 * (BestTimePair) and lifetime statistics (ProfileData) as static state. PlayerData and ProfileData
 * each serialize to one string stored through SaveManager: PlayerData as dot-separated integers,
 * ProfileData as a key/value dictionary. Most mutators save immediately. Fuel takes another path:
 * its value lives in its own PlayerPrefs key and is read from there on every access. Spending
 * methods are all-or-nothing and raise Insufficient events when they fail, while ChangedEvent
 * tells listeners to refresh after a successful change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EventExtensions;

public static class PlayerData
{
    private const string PrefsKey = "Player";
	private const string NamePrefsKey = "PlayerName";

    private const int version = 1;
	
	public static int MaxFuel
	{
		// The extended tank raises the cap from 10 to 15.
		get { return (FuelTankExtension?15:10); }
	}
	
    public static bool PremiumMode { get; private set; }
    public static int Cash { get; private set; }

    public static int PremiumCurrency { get; private set; }

    public static int Level { get; private set; }

    public static int Xp { get; private set; }
	
    /// <summary>
    /// Only a staging copy for the setter; reads come from PlayerPrefs.
    /// </summary>
    private static int fuel = 0;
    public static int Fuel {
		// With UnlimitedFuel the stored value is ignored and the tank reads full. When the key has
		// never been written, a full tank is reported.
		get { return UnlimitedFuel?MaxFuel:PlayerPrefs.GetInt("NEW_LOCAL_FUEL_VAL",MaxFuel); }
		private set {
			// The value is clamped to 0..MaxFuel and written straight away, so Fuel is stored
			// separately from PlayerData.Save. Example: MaxFuel 10, Fuel 8, adding 5 stores 10.
			fuel = Mathf.Clamp(value,0,MaxFuel);
			PlayerPrefs.SetInt("NEW_LOCAL_FUEL_VAL",fuel);
			PlayerPrefs.Save();
		}
	}

    public static bool FuelTankExtension { get; private set; }
    public static bool UnlimitedFuel { get; private set; }
	public static int MechanicRaces { get; private set; }

    public static float LevelProgress
    {
        // Capped at 0.99 so a progress bar never looks full while a level is pending. Example: Xp
        // 150 with 100 needed gives 1.5, which is clamped to 0.99.
        get { return Mathf.Clamp((float)Xp / NextLevelXP(), 0, 0.99f); }
    }

    public static string Name { get; private set; }
	
    public static event EventDelegate ChangedEvent;
    public static event EventDelegate InsufficientCashEvent;
    public static event EventDelegate InsufficientPremiumEvent;
    public static event EventDelegate FuelTankExtendedEvent;
    public static event EventDelegate UnlimitedFuelBoughtEvent;


    public static void Refresh()
    {
        ChangedEvent.Fire();
    }

    /// <summary>
    /// Passing false for refresh lets a caller batch several changes and fire ChangedEvent once.
    /// The save happens either way.
    /// </summary>
    public static void AddReward(Reward reward, bool refresh = true)
    {
        Cash += reward.Cash;
        PremiumCurrency += reward.PremiumCurrency;
        Xp += reward.Xp;

        Save();

        if (refresh)
        {
            ChangedEvent.Fire();
        }
    }

    public static void AddCash(int cashToAdd)
    {
        Cash += cashToAdd;
        Save();

        ChangedEvent.Fire();
    }

    public static void AddPremium(int premiumToAdd)
    {
        PremiumCurrency += premiumToAdd;
        Save();

        ChangedEvent.Fire();
    }

    public static void AddExp(int xpToAdd)
    {
        Xp += xpToAdd;
        Save();

        ChangedEvent.Fire();
    }

    public static void AddFuel(int fuelToAdd)
    {
        // A full tank ignores the call entirely, with no save and no event. Otherwise, the setter
        // clamps any overflow.
        if (!IsFuelFull())
        {
            Fuel += fuelToAdd;
            Save();

            ChangedEvent.Fire();
        }
    }

    public static void RefillFuel()
    {
        Fuel = MaxFuel;
        Save();

        ChangedEvent.Fire();
    }

	/// <summary>
	/// Saves but does not raise ChangedEvent.
	/// </summary>
	public static void SetMechanicRaces (int races){
		MechanicRaces = races; 
		Save ();
	}
	
	public static void SpendMechanicRace()
	{
		 // The count never goes below zero; at zero the call does nothing.
		 if (MechanicRaces>0) {
			 MechanicRaces--; 
			 Save (); 
		 }
	}
	
    public static void SetTankExtended() 
    {
        // The flag is set before refilling, so MaxFuel already reads 15 and the tank fills to the
        // new cap.
        FuelTankExtension = true;
        Fuel = MaxFuel; //Refill fuel khi mở rộng thùng
        Save();
        FuelTankExtendedEvent.Fire();
        ChangedEvent.Fire();
    }


    public static void SetUnlimitedFuel() 
    {
        UnlimitedFuel = true;
        Fuel = MaxFuel; //Refill fuel when unlimited
        Save();
        UnlimitedFuelBoughtEvent.Fire();
        ChangedEvent.Fire();
    }

    public static bool TrySpendingFuel(int fuelToSpend, bool refresh = true)
    {
        // Unlike cash and premium, a fuel shortfall fires no event; the caller only gets false.
        if (Fuel >= fuelToSpend)
        {
            // With unlimited fuel, Fuel reads full, so this check passes for any amount up to
            // MaxFuel.
            if (!UnlimitedFuel) //Hack: không trừ fuel nếu buff vô hạn
            {
                Fuel -= fuelToSpend;
            }
            Save();

			if (refresh)
			{
            	ChangedEvent.Fire();
			}
            return true;
        }
        return false;
    }

    public static bool TrySpendingCash(int cashToSpend)
    {
        if (Cash >= cashToSpend)
        {
            Cash -= cashToSpend;
            Save();

            ChangedEvent.Fire();
            return true;
        }

        InsufficientCashEvent.Fire();

        return false;
    }
	

    public static bool TrySpendingPremium(int premiumToSpend)
    {
        if (PremiumCurrency >= premiumToSpend)
        {
            PremiumCurrency -= premiumToSpend;
            Save();

            ChangedEvent.Fire();
            return true;
        }

        InsufficientPremiumEvent.Fire();

        return false;
    }

    public static bool TrySpendingResources(Price priceToSpend)
    {
        return TrySpendingResources(priceToSpend.Cash, priceToSpend.PremiumCurrency);
    }

    public static bool TrySpendingResources(int cashToSpend, int premiumToSpend)
    {
        // Both balances are checked before anything is deducted, so a failure leaves both
        // untouched. When both are short, both Insufficient events fire.
        bool hasEnoughPremium = PremiumCurrency >= premiumToSpend;
        bool hasEnoughCash = Cash >= cashToSpend;

        if (hasEnoughPremium && hasEnoughCash)
        {
            PremiumCurrency -= premiumToSpend;
            Cash -= cashToSpend;
            Save();

            ChangedEvent.Fire();
            return true;
        }

        if (!hasEnoughCash)
        {
            InsufficientCashEvent.Fire();
        }

        if (!hasEnoughPremium)
        {
            InsufficientPremiumEvent.Fire();
        }

        return false;
    }

    public static bool CanSpendFuel(int fuelToSpend)
    {
        return Fuel >= fuelToSpend;
    }

    public static bool CanSpendCash(int cashToSpend)
    {
        return Cash >= cashToSpend;
    }

    public static bool CanSpendPremium(int premiumToSpend)
    {
        return PremiumCurrency >= premiumToSpend;
    }

    public static bool CanSpendResources(Price priceToSpend)
    {
        return CanSpendResources(priceToSpend.Cash, priceToSpend.PremiumCurrency);
    }

    /// <summary>
    /// Runs the same test as TrySpendingResources without deducting anything. It still fires the
    /// Insufficient events on failure, so listeners react to a mere check as they would to a failed
    /// purchase.
    /// </summary>
    public static bool CanSpendResources(int cashToSpend, int premiumToSpend)
    {
        bool hasEnoughPremium = PremiumCurrency >= premiumToSpend;
        bool hasEnoughCash = Cash >= cashToSpend;

        if (hasEnoughPremium && hasEnoughCash)
        {
            return true;
        }

        if (!hasEnoughCash)
        {
            InsufficientCashEvent.Fire();
        }

        if (!hasEnoughPremium)
        {
            InsufficientPremiumEvent.Fire();
        }

        return false;
    }

	public static void Reset()
	{
		Cash = 0;
		// A fresh profile starts with 5 premium at level 1. FuelTankExtension is cleared before
		// Fuel is set, so the tank fills to the base cap of 10. Nothing is saved here.
		PremiumCurrency = 5;
		FuelTankExtension = false;
		UnlimitedFuel = false;
		Fuel = MaxFuel;
		Level = 1;
		Xp = 0;
		PremiumMode = false;
		MechanicRaces = 0;
		Name = string.Empty;
	}
	
	public static void Load (string loadedString)
	{
		// A parse error or a missing index stops the load at that point. Fields already assigned
		// keep their new values, and the rest, including Name, keep their old ones.
		try
		{
			// Fields are read by position in the order GetSaveString writes them. Index 7 (fuel)
			// is not read back, because Fuel lives in PlayerPrefs. Index 9 is read only when
			// present, so a nine-field string leaves UnlimitedFuel as it was.
			int[] ints = Helper.ParseStringToIntArray(loadedString, '.');
			
			int version = ints[0];
			Cash = ints[1];
			PremiumCurrency = ints[2];
			Level = ints[3];
			Xp = ints[4];
			PremiumMode = ints[5] == 1;
			FuelTankExtension = ints[6] == 1;
			MechanicRaces = ints[8];
			if (ints.Length>9) UnlimitedFuel = ints[9] == 1;
			Name = SaveManager.Instance.GetString("playername");
		}
		catch(Exception)
		{
		}
	}
	
	public static void Load()
    {	
		string savedString = SaveManager.Instance.GetString("player");
      
		// No saved string means a new player, so Reset's defaults are used. They are not stored
		// until something calls Save.
		if (!string.IsNullOrEmpty (savedString)) Load (savedString); 
		else Reset ();
    }

    public static string GetSaveString()
    {
        // Example: "1.250.5.2.40.0.1.7.3.0" means version 1, 250 cash, 5 premium, level 2, 40 xp,
        // no premium mode, extended tank, 7 fuel, 3 mechanic races and no unlimited fuel.
        return version + "." +
                Cash + "." +
                PremiumCurrency + "." +
                Level + "." +
                Xp + "." +
                (PremiumMode ? 1 : 0) + "." +
                (FuelTankExtension ? 1 : 0) + "." +
				Fuel + "." +
				MechanicRaces + "." + 
				  (UnlimitedFuel?1:0)
                ;
    }

    public static void Save()
    {
        // The level and name also go to their own keys; Load reads the name back from
        // "playername".
        SaveManager.Instance.SetString("player", GetSaveString());
		SaveManager.Instance.SetString("playerlevel",Level.ToString());
		SaveManager.Instance.SetString("playername",Name);
    }
	
	public static bool IsPremium()
	{
		return PremiumMode;
	}
	
	public static void SetPremium()
	{
        PremiumMode = true;
		Save();
	}
	
	public static bool IsFuelFull()
	{
		// Compares against the current cap. With UnlimitedFuel, Fuel reads MaxFuel, so this is
		// always true.
		return Fuel == MaxFuel;
	}

	public static void SetName(string name) {
		Name = name;
		Save();
	}

    public static bool IsLevelPending()
    {
        return Xp >= NextLevelXP();
    }

    /// <summary>
    /// Awards one level per call. The threshold comes from the current level's data, surplus Xp
    /// carries over, and the returned data is that of the level just completed. Example: level 3
    /// needs 100 and Xp is 130, giving Xp 30, level 4, and level 3's data returned. Returns null
    /// when Xp is short, so a caller can loop on IsLevelPending to award several levels.
    /// </summary>
    public static PlayerLevelData AwardLevel()
    {
		int nextLevelXP = NextLevelXP();
		if (Xp >= nextLevelXP)
		{
			Xp -= nextLevelXP;

			var levelData = GameData.instance.GetLevelData(Level);
			
			// RefillFuel saves and fires ChangedEvent itself, before Level is incremented.
			if (levelData.refillFuel)
			{
				RefillFuel();
			}
			
			Level++;
			Save();
			ChangedEvent.Fire();
			return levelData;
		}
		else
		{
			return null;
		}
    }

    public static int NextLevelXP()
    {
        return GameData.instance.GetLevelData(Level).xpToNextLevel;
    }

    public static string GetTag()
    {
        return "[PlayerData] ";
    }

    public static string GetTag(string subtag)
    {
        return "[PlayerData/" + subtag + "] ";
    }

    public static void DebugClear()
    {
		// Fuel is zeroed while UnlimitedFuel may still be set. The setter writes 0 either way, and
		// once the flag is cleared the getter reports that 0.
		Cash = 0;
		PremiumCurrency = 0;
		Fuel = 0;
		UnlimitedFuel = false;
		
        ChangedEvent.Fire();
		Save();
    }

    public static void DebugSet(int cash, int premium)
    {
        // Unlike DebugClear this does not save, so the values persist only if a later call saves.
        Cash = cash;
        PremiumCurrency = premium;

        ChangedEvent.Fire();
    }
}

/// <summary>
/// Best times for the quarter and half distances. A value of 0 or less means no time is recorded,
/// and a lower time is better.
/// </summary>
public class BestTimePair
{
    public BestTimePair()
    {

    }

    /// <summary>
    /// Parses "quarter:half" as written by ToSaveString. A null or empty string leaves both at 0,
    /// meaning no record.
    /// </summary>
    public BestTimePair(string savedString)
    {
        if (!string.IsNullOrEmpty(savedString))
        {
            string[] parts = savedString.Split(SaveSeparator);
            BestQuarterTime = int.Parse(parts[0]);
            BestHalfTime = int.Parse(parts[1]);
        }
    }

    public const char SaveSeparator = ':';

    public int BestQuarterTime {
        get; set;
    }
    public bool HasBestQuarterTime {
        get { return BestQuarterTime > 0; }
    }

    public int BestHalfTime {
        get; set;
    }
    public bool HasBestHalfTime {
        get { return BestHalfTime > 0; }
    }

    public bool TrySetBest(RaceDistance distance, int time)
    {
        if (distance == RaceDistance.Quarter)
        {
            // With no record any time is accepted; otherwise only a strictly lower one is.
            // Example: best 12500 and new 12400 stores 12400 and returns true, while 12500 again
            // returns false.
            if (time < BestQuarterTime || !HasBestQuarterTime)
            {
                BestQuarterTime = time;
                return true;
            }
        }

        if (distance == RaceDistance.Half)
        {
            if (time < BestHalfTime || !HasBestHalfTime)
            {
                BestHalfTime = time;
                return true;
            }
        }

        return false;
    }

    public string ToSaveString()
    {
        // For example, "12400:0" when only a quarter time is set.
        return BestQuarterTime + SaveSeparator.ToString() + BestHalfTime;
    }
}

/// <summary>
/// Lifetime totals and best times, saved as one string of key/value pairs separated by ';'.
/// </summary>
public class ProfileData
{
    private const string PrefsKey = "ProfileData";

    private const int SaveVersion = 1;

    private const char SaveSeparator = ';';

    public static float TotalDistance { get; private set; }
    public static long TotalCash { get; private set; }
    public static long TotalPremium { get; private set; }
    
    public static long TotalUsedFuel { get; private set; }
    public static long TotalEarlyShifts { get; private set; }
    public static long TotalPerfectShifts { get; private set; }
    public static long TotalLateShifts { get; private set; }
    public static long TotalUsedBoosts { get; private set; }
    public static long TotalCarCash { get; private set; }
    public static long TotalCarPremium { get; private set; }
    public static long TotalUpgradeCash { get; private set; }
    public static long TotalUpgradePremium { get; private set; }

    public static BestTimePair overallBestTime = new BestTimePair();
    /// <summary>
    /// One entry per tier, indexed by tier minus 1. The array starts with null entries until
    /// InitTierTimes or Load fills them.
    /// </summary>
    public static BestTimePair[] tierBestTimes = new BestTimePair[5];

    private static void InitTierTimes()
    {
        for (int i = 0; i < tierBestTimes.Length; i++)
        {
            tierBestTimes[i] = new BestTimePair();
        }
    }

    public static void AddCash(int cash)
    {
        TotalCash += cash;
        // Both reports receive the running total, not the amount just added.
        TryReportTotalCash();
        TryReportTotalCashAchiev();

        Save();
    }

    public static void AddPremium(int premium)
    {
        TotalPremium += premium;
        Save();
    }

    public static void AddReward(Reward reward)
    {
        TotalCash += reward.Cash;
        TryReportTotalCash();
        TryReportTotalCashAchiev();
        TotalPremium += reward.PremiumCurrency;
        Save();
    }

    private static void TryReportTotalCash()
    {
        GameServices.TryReportTotalCash(TotalCash);
    }

    private static void TryReportTotalCashAchiev()
    {
        AchievementManager.Instance.CashEarned(TotalCash);
    }

    public static void AddDistance(RaceDistance distance)
    {
        // Any distance other than Half counts as a quarter, 0.25.
        if (distance == RaceDistance.Half)
        {
            TotalDistance += 0.5f;
        }
        else
        {
            TotalDistance += 0.25f;
        }
    }

    /// <summary>
    /// These counters, like the distance and boost totals, are not saved here. They reach storage
    /// on the next Save made by another call, such as RaceCompleted.
    /// </summary>
    public static void AddShifts(int earlyShifts, int perfectShifts, int lateShifts)
    {
        TotalEarlyShifts += earlyShifts;
        TotalPerfectShifts += perfectShifts;
        TotalLateShifts += lateShifts;
    }

    public static void AddPowerBoost()
    {
        TotalUsedBoosts++;
    }

    public static bool RaceCompleted(RaceDistance distance, int time, int tier, string carId)
    {
        AddDistance(distance);
        // Each record is evaluated into its own variable before combining, so a new overall best
        // still updates the tier and car bests. A short-circuiting || in a single expression would
        // skip the later ones.
        var overallTimePB = overallBestTime.TrySetBest(distance, time);
        // tier is 1-based; only 1 to 5 fall inside the array.
        var tierTimePB = tierBestTimes[tier-1].TrySetBest(distance, time);
        var carTimePB = CarManager.Instance.GetPlayerCar(carId).TrySettingBestTime(distance, time);
        Save();

        // Only the overall-best flag is reported, while the return value is true if any of the
        // three records improved.
        GameServices.TryReportTimeAndDistance(time, tier, carId, distance, TotalDistance, overallTimePB);

        return overallTimePB || tierTimePB || carTimePB;
    }

    public static void RaceWonWithCar(string carId)
    {
        if(carId.Equals("51"))
            AchievementManager.Instance.HyperionRaceWon();
    }



    public static void FuelUsed(int units)
    {
        TotalUsedFuel += units;
        Save();
        AdManagerExample.ConfigureAdSystem();
    }

    public static void AddCarCashSpent (int cash){
        TotalCarCash+=cash;
        Save();
    }

    public static void AddCarPremiumSpent (int premium){
        TotalCarPremium+=premium;
        Save();
    }

    public static void AddUpgradeCashSpent (int cash){
        TotalUpgradeCash+=cash;
        Save();
    }

    public static void AddUpgradePremiumSpent (int premium){
        TotalUpgradePremium+=premium;
        Save();
    }

    public static void Save()
    {
        SaveManager.Instance.SetString(PrefsKey, GetSaveString());
    }

    public static string GetSaveString()
    {
        var saveDict = new Dictionary<string, string>();
        saveDict.Add("version", SaveVersion.ToString());
        // Invariant culture keeps '.' as the decimal mark in every locale, matching the parse in
        // Load.
        saveDict.Add("totalDist", TotalDistance.ToString(System.Globalization.CultureInfo.InvariantCulture));
        saveDict.Add("totalCash", TotalCash.ToString());
        saveDict.Add("totalPremium", TotalPremium.ToString());
        saveDict.Add("bestOverall", overallBestTime.ToSaveString());
        for (int i = 0; i < tierBestTimes.Length; i++)
        {
            // Writes keys tierBest1 to tierBest5, and Load expects exactly these names.
            saveDict.Add("tierBest" + (i + 1), tierBestTimes[i].ToSaveString());
        }        

        //Add new things
        saveDict.Add("totalFuel", TotalUsedFuel.ToString());
        saveDict.Add("totalEarly", TotalEarlyShifts.ToString());
        saveDict.Add("totalPerfects", TotalPerfectShifts.ToString());
        saveDict.Add("totalLates", TotalLateShifts.ToString());
        saveDict.Add("totalBoosts", TotalUsedBoosts.ToString());

        saveDict.Add("totalCarCash", TotalCarCash.ToString());
        saveDict.Add("totalCarPremium", TotalCarPremium.ToString());
        saveDict.Add("totalUpgradeCash", TotalUpgradeCash.ToString());
        saveDict.Add("totalUpgradePremium", TotalUpgradePremium.ToString());

        return Helper.DictionaryToString(saveDict, SaveSeparator);
    }

    private static void Reset()
    {
        InitTierTimes();
        // Seeds TotalPremium with the player's current premium balance and saves, so PlayerData
        // should already hold its loaded values when this runs.
        AddPremium(PlayerData.PremiumCurrency);
    }

    public static void Load()
    {
        string savedString = SaveManager.Instance.GetString(PrefsKey);
		Load(savedString);
    }
	
	
	public static void Load (string savedString)
    {
		
        if (!string.IsNullOrEmpty(savedString))
        {
            try
            {
                // The distance, cash, premium and best-time keys are required, and a missing one
                // throws into the catch. The later keys are read only if present, so strings
                // without them still load.
                var dict = Helper.ParseStringToDictionary(savedString, SaveSeparator);
                TotalDistance = float.Parse(dict["totalDist"], System.Globalization.CultureInfo.InvariantCulture);
                TotalCash = long.Parse(dict["totalCash"]);
                TotalPremium = long.Parse(dict["totalPremium"]);
                overallBestTime = new BestTimePair(dict["bestOverall"]);
                for (int i = 0; i < tierBestTimes.Length; i++)
                {
                    tierBestTimes[i] = new BestTimePair(dict["tierBest" + (i + 1)]);
                }

                if (dict.ContainsKey("totalFuel")) { TotalUsedFuel = long.Parse(dict["totalFuel"]); }
                if (dict.ContainsKey("totalEarly")) { TotalEarlyShifts = long.Parse(dict["totalEarly"]); }
                if (dict.ContainsKey("totalPerfects")) { TotalPerfectShifts = long.Parse(dict["totalPerfects"]); }
                if (dict.ContainsKey("totalLates")) { TotalLateShifts = long.Parse(dict["totalLates"]); }
                if (dict.ContainsKey("totalBoosts")) { TotalUsedBoosts = long.Parse(dict["totalBoosts"]); }

                if (dict.ContainsKey("totalCarCash")) { TotalCarCash = long.Parse(dict["totalCarCash"]); }
                if (dict.ContainsKey("totalCarPremium")) { TotalCarPremium = long.Parse(dict["totalCarPremium"]); }
                if (dict.ContainsKey("totalUpgradeCash")) { TotalUpgradeCash = long.Parse(dict["totalUpgradeCash"]); }
                if (dict.ContainsKey("totalUpgradePremium")) { TotalUpgradePremium = long.Parse(dict["totalUpgradePremium"]); }
            }
            catch (Exception)
            {
                // Refills the tier array so later calls find no null entry. Totals parsed before
                // the failure keep their values.
                InitTierTimes();
            }
        }
        else
        {
            // Only an empty or null save leads to Reset.
            Reset();
        }
    }
}
