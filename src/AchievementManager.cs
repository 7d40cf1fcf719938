/*
 * Tracks progress counters toward achievements and unlocks them as gameplay events arrive. The
 * achievements sit in a dictionary keyed by the strings "1" to "41". Each event method updates its
 * counters and calls TryUnlocking on the matching ids, and it writes the achievement list only
 * when something newly unlocked; counters are saved separately through SaveAchievData. Instance
 * lazily spawns one component and runs Load, which restores both save strings or, when no
 * achievement save exists, seeds every entry as locked. A repeating timer counts daily play
 * minutes toward achievement 31 until that achievement unlocks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class AchievementManager : MonoBehaviour
{
	private const char SaveSeparator = ';';
	private const string AchievsPrefsKey = "Achievs";
    private const string AchievDataPrefsKey = "AchievData";

    private static AchievementManager instance;

    /// <summary>
    /// Keys equal each Achievement's id. Event methods index this dictionary directly, so a missing
    /// id throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

    public int idealShifts;
    public int idealStarts;
    public int idealShiftStreak;
    public int idealStartStreak;
    public int perfectRaceCount;
    public int racesWonStreak;

    /// <summary>
    /// dayStart and dayActive mark the start of a rolling 24-hour window for racesWonInDay, not a
    /// calendar day.
    /// </summary>
    private DateTime dayStart;
    private bool dayActive;
    public int racesWonInDay;

    public int cashSpentOnCars;
    public int cashSpentOnUpgrades;

    public static AchievementManager Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }

            return instance;
        }
    }

    private int MinutesUntilDayEnd
    {
        get
        {
            DateTime dayEnd = DateTime.Now.AddDays(1).Subtract(DateTime.Now.TimeOfDay);
            return (int)(dayEnd - DateTime.Now).TotalMinutes;
        }
    }

    public static void Create()
    {
        // Load must run before the check below, because it fills the dictionary that key 31 is
        // read from. The timer then fires every 60 seconds after a 60-second delay, and only while
        // 31 is locked.
        instance = CreationHelper.SpawnScriptInstance<AchievementManager>(PersistentAnchor.Get());
        instance.Load();

        if (!instance.achievements["31"].unlocked)
        {
            instance.InvokeRepeating("CountTime", 60, 60);
        }
    }

    void Setup()
    {
        achievements.Clear();
        // Creates ids "1" through "41", all locked; Save then writes them along with zeroed
        // counters.
        for (int i = 1; i <= 41; i++)
        {
            string key = i.ToString();
            Achievement achievement = new Achievement();
            achievement.id = key;
            achievements.Add(key, achievement);
        }
        Save();
    }

    /// <summary>
    /// Runs once a minute. The minute count persists in PlayerPrefs together with the day and month
    /// it was counted on. For example, a saved count of 29 plus one tick on the same day makes 30,
    /// which unlocks 31 and stops the timer.
    /// </summary>
    void CountTime()
    {
        int minutesPlayed = PlayerPrefs.GetInt("MinutesPlayedToday", 0);
        minutesPlayed++;

        int now = DateTime.Now.Day;
        int currMonth = DateTime.Now.Month;
        // Both default to today, so the very first tick counts as minute 1 instead of a reset.
        int savedDay = PlayerPrefs.GetInt("SavedDay", now);
        int savedMonth = PlayerPrefs.GetInt("SavedMonth", currMonth);
        if (savedDay != now || savedMonth != currMonth)
        {
            // The tick that crosses into a new day is not counted: the new day starts at 0.
            minutesPlayed = 0;
        }
        else if (minutesPlayed >= 30)
        {
            minutesPlayed = 0;

            if (achievements["31"].TryUnlocking())
            {
                SaveAchievs();
            }

            // Stops the timer once the threshold is reached, whether the unlock happened now or
            // earlier.
            CancelInvoke("CountTime");
        }

        // Written on every tick so that the next tick compares against today's date.
        PlayerPrefs.SetInt("SavedDay", now);
        PlayerPrefs.SetInt("SavedMonth", currMonth);
        PlayerPrefs.SetInt("MinutesPlayedToday", minutesPlayed);
    }

    /// <summary>
    /// This method and the three that follow each unlock one fixed id and save only on a first
    /// unlock.
    /// </summary>
    public void HyperionRaceWon()
    {
        if (achievements["33"].TryUnlocking())
        {
            SaveAchievs();
        }
    }

    public void AllMasterRacesWon()
    {
        if (achievements["34"].TryUnlocking())
        {
            SaveAchievs();
        }
    }

    public void AllDailyRacesWon()
    {
        if (achievements["35"].TryUnlocking())
        {
            SaveAchievs();
        }
    }

    public void AllModifiedRacesWon()
    {
        if (achievements["36"].TryUnlocking())
        {
            SaveAchievs();
        }
    }

    public void AddIdealShift()
    {
        // Increment saturates at int.MaxValue, so the lifetime counter and the streak never wrap.
        Increment(ref idealShifts);
        Increment(ref idealShiftStreak);

        // Using |= rather than || evaluates both unlock attempts, so reaching both thresholds in
        // one call unlocks both.
        bool mustSave = false;

        if (idealShifts >= 50)
            mustSave |= achievements["3"].TryUnlocking();

        if (idealShiftStreak >= 10)
            mustSave |= achievements["1"].TryUnlocking();

        if (mustSave)
        {
            SaveAchievs();
        }

        // Counters are saved on every call, even when nothing unlocked.
        SaveAchievData();
    }

    public void ResetShiftStreak()
    {
        idealShiftStreak = 0;
        SaveAchievData();
    }

    public void AddIdealStart()
    {
        Increment(ref idealStarts);
        Increment(ref idealStartStreak);

        bool mustSave = false;

        // Id 4 needs 20 ideal starts in total, and id 2 needs a streak of 3.
        if (idealStarts >= 20)
            mustSave |= achievements["4"].TryUnlocking();

        if (idealStartStreak >= 3)
            mustSave |= achievements["2"].TryUnlocking();

        if (mustSave)
        {
            SaveAchievs();
        }

        SaveAchievData();
    }

    public void ResetStartStreak()
    {
        idealStartStreak = 0;
        SaveAchievData();
    }

    public void AddPerfectRace()
    {
        Increment(ref perfectRaceCount);

        bool mustSave = false;

        // Thresholds are cumulative: at 60 all three ids are tried. Ids that are already unlocked
        // return false and cause no extra save.
        if (perfectRaceCount >= 10)
            mustSave |= achievements["5"].TryUnlocking();

        if (perfectRaceCount >= 30)
            mustSave |= achievements["6"].TryUnlocking();

        if (perfectRaceCount >= 60)
            mustSave |= achievements["7"].TryUnlocking();

        if (mustSave)
        {
            SaveAchievs();
        }

        SaveAchievData();
    }

    public void AddWonRace()
    {
        racesWonStreak++;

        // When no window is open, this win opens one starting now.
        if (dayActive == false)
        {
            dayStart = DateTime.Now;
            dayActive = true;
        }

        TimeSpan time = DateTime.Now - dayStart;
        if (time.TotalDays < 1)
        {
            racesWonInDay++;
            // The == 3 test means id 8 can only unlock on exactly the third win of a window. The
            // >= 10 test keeps trying id 9 on every later win, and TryUnlocking makes those
            // retries no-ops once 9 is unlocked.
            if (racesWonInDay == 3 && achievements["8"].TryUnlocking())
            {
                SaveAchievs();
            }

            if (racesWonInDay >= 10 && achievements["9"].TryUnlocking())
            {
                SaveAchievs();
            }
        }
        else
        {
            // After 24 hours this win starts a new window and counts as its first; this branch
            // checks no achievements.
            dayStart = DateTime.Now;
            racesWonInDay = 1;
        }

        SaveAchievData();
    }

    public void ResetWonRaceStreak()
    {
        racesWonStreak = 0;
        SaveAchievData();
    }

    public void MaxLevelUpgradeBought(UpgradeType upgradeType)
    {
        // Each maximum-level upgrade type maps to its own id in the range 24 to 30. Any other type
        // returns without touching achievements.
        var achievId = string.Empty;

        switch (upgradeType)
        {
            case UpgradeType.Engine:
            achievId = "24";
            break;

            case UpgradeType.Turbo:
            achievId = "27";
            break;

            case UpgradeType.Intake:
            achievId = "26";
            break;

            case UpgradeType.Nitro:
            achievId = "25";
            break;

            case UpgradeType.Body:
            achievId = "28";
            break;

            case UpgradeType.Tires:
            achievId = "29";
            break;

            case UpgradeType.Gearbox:
            achievId = "30";
            break;

            default:
            return;
        }

		bool wasUnlocked = achievements[achievId].TryUnlocking();
		if (wasUnlocked)
		{
	        SaveAchievs();
		}
    }

    /// <summary>
    /// Tiers 1 to 5 map to the even ids 14 to 22. AllRacesCompleted uses the odd ids 15 to 23 for
    /// the same tiers, and InfluenceRaceCompleted uses ids 37 to 41. A tier outside 1 to 5 does
    /// nothing.
    /// </summary>
    public void BossBattleCompleted(int tier)
    {
        var keyId = string.Empty;
        switch (tier)
        {
            case 1:
            keyId = "14";
            break;
            
            case 2:
            keyId = "16";
            break;
            
            case 3:
            keyId = "18";
            break;
            
            case 4:
            keyId = "20";
            break;
            
            case 5:
            keyId = "22";
            break;

            default:
            return;
        }

        bool wasUnlocked = achievements[keyId].TryUnlocking();
        if (wasUnlocked)
        {
            SaveAchievs();
        }
    }

    public void AllRacesCompleted(int tier)
    {
        var keyId = string.Empty;
        switch (tier)
        {
            case 1:
            keyId = "15";
            break;
            
            case 2:
            keyId = "17";
            break;
            
            case 3:
            keyId = "19";
            break;
            
            case 4:
            keyId = "21";
            break;
            
            case 5:
            keyId = "23";
            break;

            default:
            return;
        }

        bool wasUnlocked = achievements[keyId].TryUnlocking();
        if (wasUnlocked)
        {
            SaveAchievs();
        }
    }

	public void InfluenceRaceCompleted(int tier)
    {
        var keyId = string.Empty;
        switch (tier)
        {
            case 1:
            keyId = "37";
            break;
            
            case 2:
            keyId = "38";
            break;
            
            case 3:
            keyId = "39";
            break;
            
            case 4:
            keyId = "40";
            break;
            
            case 5:
            keyId = "41";
            break;

            default:
            return;
        }

        bool wasUnlocked = achievements[keyId].TryUnlocking();
        if (wasUnlocked)
        {
            SaveAchievs();
        }
    }

    public void UpgradeCashSpent(int cash)
    {
        // The counter is saved before the unlock check. The threshold is strictly greater than
        // 500000, so spending exactly 500000 does not unlock id 13.
        Add(ref cashSpentOnUpgrades, cash);
        SaveAchievData();

        if ((cashSpentOnUpgrades > 500000 && achievements["13"].TryUnlocking()))
        {
            SaveAchievs();
        }
    }

    public void CarCashSpent(int cash)
    {
        Add(ref cashSpentOnCars, cash);
        SaveAchievData();

        if ((cashSpentOnCars > 1000000 && achievements["12"].TryUnlocking()))
        {
            SaveAchievs();
        }
    }

    /// <summary>
    /// Takes the player's running total rather than an increment, so nothing accumulates here; a
    /// total of 1000000 or more unlocks id 32.
    /// </summary>
    public void CashEarned(long totalCash)
    {
        if (totalCash >= 1000000 && achievements["32"].TryUnlocking())
        {
            SaveAchievs();
        }
    }

	public void WonRaceByManufacturerCar(string manuId)
	{
		string achievId = string.Empty;

		switch (manuId)
		{
			case "1":
			achievId = "36";
			break;

			case "2":
			achievId = "35";
			break;

			case "3":
			achievId = "38";
			break;

			case "4":
			achievId = "37";
			break;

			case "5":
			achievId = "34";
			break;

			case "6":
			achievId = "32";
			break;

			case "7":
			achievId = "33";
			break;

			case "8":
			achievId = "39";
			break;

			case "9":
			achievId = "40";
			break;

			case "10":
			achievId = "41";
			break;

			default:
			return;
		}

		bool wasUnlocked = achievements[achievId].TryUnlocking();
		if (wasUnlocked)
		{
	        SaveAchievs();
		}
	}

	public void CarBought()
	{
		// Id 10 needs every car of at least one tier. The break stops at the first complete tier,
		// since one is enough.
		for (int tier = 1; tier <= 5; tier++)
		{
			if (CarManager.Instance.GetPlayerCarCountForTier(tier) == CarManager.Instance.GetCarCountForTier(tier, false))
			{
				if (achievements["10"].TryUnlocking())
				{
			        SaveAchievs();
				}
				break;
			}
		}

		// check_if_has_all_cars
		for (int tier = 1; tier <= 5; tier++)
		{
			if (CarManager.Instance.GetPlayerCarCountForTier(tier) == 0)
			{
				return;
			}
		}

		// This point is reached only when each of tiers 1 to 5 has at least one player car.
		if (achievements["11"].TryUnlocking())
		{
			SaveAchievs();
		}
	}

	/// <summary>
	/// Writes both save strings; Setup uses this to persist the fresh entries.
	/// </summary>
	public void Save()
	{
		SaveAchievs();
		SaveAchievData();
	}

	/// <summary>
	/// Produces entries such as "1.0.0" joined by ';', for example "1.1.0;2.0.0". Load splits on
	/// both characters, so neither may appear inside an id.
	/// </summary>
	private void SaveAchievs()
	{
		var toSave = new StringBuilder();
		foreach (KeyValuePair<string, Achievement> achievPair in achievements)
		{
			toSave.AppendExtended(achievPair.Value).Append(SaveSeparator);
		}
		// The loop leaves a ';' after the final entry; RemoveLast runs once, after the loop.
		toSave.RemoveLast();
		SaveManager.Instance.SetString(AchievsPrefsKey, toSave.ToString());
	}

    private void SaveAchievData()
    {
        // Key names must match the ones Load reads, including "idealStartsStreak". dayStart is
        // stored as its tick count.
        var saveVals = new Dictionary<string, string>()
        {
            { "idealShifts", idealShifts.ToString() },
            { "idealStarts", idealStarts.ToString() },
            { "idealShiftStreak", idealShiftStreak.ToString() },
            { "idealStartsStreak", idealStartStreak.ToString() },
            { "perfectRaces", perfectRaceCount.ToString() },
            { "racesWonStreak", racesWonStreak.ToString() },
            { "racesWonInDay", racesWonInDay.ToString() },
            { "cashSpentOnCars", cashSpentOnCars.ToString() },
            { "cashSpentOnUpgrades", cashSpentOnUpgrades.ToString() },
            { "dayActive", dayActive.ToBitString() },
            { "dayStart", dayStart.Ticks.ToString() },
        };

        var dataToSave = Helper.DictionaryToString(saveVals, SaveSeparator);
        // The same string goes to DistributedPrefs and to SaveManager, but Load reads only the
        // SaveManager copy.
        DistributedPrefs.SetString(AchievDataPrefsKey, dataToSave);
        DistributedPrefs.Save();

        SaveManager.Instance.SetString(AchievDataPrefsKey, dataToSave);

        // Shift and start totals are sent to game services on every counter save.
        GameServices.TryReportPerfetShiftsAndPerfectStarts(idealShifts, idealStarts);
    }

	public void Load()
	{
		string loadString = SaveManager.Instance.GetString(AchievsPrefsKey);
		if (!string.IsNullOrEmpty(loadString))
		{
			// Clearing first makes a reload replace the current entries. Add throws if one save
			// string repeats an id.
			achievements.Clear();
			string[] achievsStr = loadString.Split(SaveSeparator);
			for (int i = 0; i < achievsStr.Length; i++)
			{
				Achievement achiev = new Achievement(achievsStr[i]);
				achievements.Add(achiev.id, achiev);
			}
		}
		else
		{
			// With no achievement save, this seeds the locked entries and writes both strings.
			Setup();
		}

		string achievDataLoadString = SaveManager.Instance.GetString(AchievDataPrefsKey);
		if (!string.IsNullOrEmpty(achievDataLoadString))
		{
			// Every key is required: a missing key throws, and int.Parse throws on non-numeric
			// text. dayStart is rebuilt from the saved tick count.
			var achievData = Helper.ParseStringToDictionary(achievDataLoadString, SaveSeparator);
			idealShifts = int.Parse(achievData["idealShifts"]);
			idealStarts = int.Parse(achievData["idealStarts"]);
			idealShiftStreak = int.Parse(achievData["idealShiftStreak"]);
			idealStartStreak = int.Parse(achievData["idealStartsStreak"]);
			perfectRaceCount = int.Parse(achievData["perfectRaces"]);
			racesWonStreak = int.Parse(achievData["racesWonStreak"]);
			racesWonInDay = int.Parse(achievData["racesWonInDay"]);
            cashSpentOnCars = int.Parse(achievData["cashSpentOnCars"]);
            cashSpentOnUpgrades = int.Parse(achievData["cashSpentOnUpgrades"]);
            dayActive = achievData["dayActive"] == "1";
            dayStart = new DateTime(long.Parse(achievData["dayStart"]));
        }
		else
		{
		}
	}

	/// <summary>
	/// Saturating increment: a counter at int.MaxValue stays at int.MaxValue.
	/// </summary>
	void Increment(ref int val)
	{
		if (val == int.MaxValue)
		{
			return;
		}

		val++;
	}

    void Increment(ref long val)
	{
		if (val == long.MaxValue)
		{
			return;
		}

		val++;
	}

    /// <summary>
    /// With a non-negative addVal, a sum past int.MaxValue wraps negative and is pinned at
    /// int.MaxValue. For example, (int.MaxValue - 5) + 10 wraps negative and becomes int.MaxValue.
    /// </summary>
    void Add(ref int val, int addVal)
    {
        val += addVal;
        if (val < 0)
        {
            val = int.MaxValue;
        }
    }



    static string GetTag()
	{
		return "[AchievManager] ";
	}
}
