/*
 * Schedules local notifications through NotificationsAndroid and keeps the player's consent flags
 * in PlayerPrefs. String ids become integer slots 0 to 7 when scheduling. On startup, the slot the
 * platform reports is turned back into LaunchNotifId using the same table in reverse. Init loads
 * the saved flags, subscribes to app lifecycle events and clears pending notifications. From then
 * on, each resume clears them again and each pause or quit schedules a reminder for a week later.
 * Permission prompts are limited by per-place flags and a once-per-session flag.
 */
using UnityEngine;
using System;
using MIVEFEN.Notifications.Internal;

public static class Notifications
{
	private const string PrefsKey = "Notifs";
	private static bool initialized;

	public enum Place
	{
		Fuel,
		Daily,
		Upgrade,
		Car
	};

	public static bool AskedAboutNotifsFuel { get; private set; }

	public static bool AskedAboutNotifsDaily { get; private set; }

	public static bool AskedAboutNotifsUpgrade { get; private set; }

	public static bool AskedAboutNotifsCar { get; private set; }

	public static bool Allowed { get; private set; }

	public static bool AskedAboutNotifsThisSession { get; private set; }

	private static readonly int targetHour = 17;
	private static readonly string defaultTitle = "Opponents are waiting for You";
	private static readonly string defaultMessage = "Start your Engine and Race!";

	public static string LaunchNotifId { get; private set; }


	public static void Init()
	{
		if (!initialized)
		{
			Load();

			// Allowed is set to true whatever Load read, so after Init the stored value no longer
			// gates scheduling.
			Allowed = true;
			NotificationsAndroid.Init();
			GetLaunchNotif();
			CancelAllNotifications();
			AppStateEventDispatcher.WillResume += GameWillResume;
			AppStateEventDispatcher.WillPause += GameWillPause;
			AppStateEventDispatcher.WillQuit += GameWillQuit;
			initialized = true;
		}
	}

	private static void GetLaunchNotif ()
	{
		int notifNumber = NotificationsAndroid.GetCurrNum();
		// Any value other than 999 goes through the slot table. Values outside 0 to 7 leave
		// LaunchNotifId unchanged, which is null on a fresh start.
		if (notifNumber != 999){
			if (notifNumber == 0) LaunchNotifId="dailyfailed";
			else if (notifNumber == 1) LaunchNotifId="dailycompleted";
			else if (notifNumber == 2) LaunchNotifId="dailyreminder";
			else if (notifNumber == 3) LaunchNotifId="fuelrefill";
			else if (notifNumber == 4) LaunchNotifId="starterpack";
			else if (notifNumber == 5) LaunchNotifId="upgrade";
			else if (notifNumber == 6) LaunchNotifId="car";
			else if (notifNumber == 7) LaunchNotifId="reminder";
		}
	}

	static void GameWillResume()
	{
		CancelAllNotifications();
	}
	
	static void GameWillPause() {
		SetStandardNotif();
	}
	
	private static void GameWillQuit() {
		SetStandardNotif();
	}

	public static void SetStandardNotif()
	{
		if (Allowed) {
			// Example: at Tuesday 09:30, adding 7 days gives next Tuesday 09:30. Subtracting
			// TimeOfDay gives midnight, and adding targetHour gives next Tuesday 17:00.
			DateTime nextDate = DateTime.Now.AddDays(7);
			nextDate = nextDate.Subtract(nextDate.TimeOfDay);
			nextDate = nextDate.AddHours(targetHour);
			CreateNotification("reminder",nextDate,StringManager.Get("notif_reminder_1"),StringManager.Get("notif_reminder_2"));
		}
	}

	/// <summary>
	/// The flag for the place is always set. Allowed can only be raised here, so a false answer
	/// leaves it as it was. The result is saved at once.
	/// </summary>
	public static void MarkAskedForNotifs(Place place, bool allowed) {
		switch (place) {
		case Place.Fuel:
			AskedAboutNotifsFuel = true;
			break;
		case Place.Daily:
			AskedAboutNotifsDaily = true;
			break;
		case Place.Upgrade:
			AskedAboutNotifsUpgrade = true;
			break;
		case Place.Car:
			AskedAboutNotifsCar = true;
			break;
		}
		if (allowed)
		{
			Allowed = allowed;
		}
		Save();
	}

	/// <summary>
	/// Returns true at most once per session. The first call for a place not yet asked sets
	/// AskedAboutNotifsThisSession, so every later call returns false. Once Allowed is true, no
	/// prompt is offered anywhere.
	/// </summary>
	public static bool CanAskForNotifs(Place place)
	{
		if (Allowed)
		{
			return false;
		}
		
		if (AskedAboutNotifsThisSession)
		{
			return false;
		}

		switch (place) {
		case Place.Fuel:
			if (!AskedAboutNotifsFuel) AskedAboutNotifsThisSession = true;
			return !AskedAboutNotifsFuel;
		case Place.Daily:
			if (!AskedAboutNotifsDaily) AskedAboutNotifsThisSession = true;
			return !AskedAboutNotifsDaily;
		case Place.Upgrade:
			if (!AskedAboutNotifsUpgrade) AskedAboutNotifsThisSession = true;
			return !AskedAboutNotifsUpgrade;
		case Place.Car:
			if (!AskedAboutNotifsCar) AskedAboutNotifsThisSession = true;
			return !AskedAboutNotifsCar;
		default:
			return false;
		}
	}

	public static void CreateNotification(string id,DateTime date, string title, string message)
	{
		if (Allowed){
			int notifNumber = 0;

			// Upgrade and car ids carry a prefix, and each prefix collapses to one slot. As a side
			// effect, LaunchNotifId is overwritten with the collapsed id.
			if (id.StartsWith("upgnotif")){
				LaunchNotifId="upgrade";
			} else if (id.StartsWith("carnotif")){
				LaunchNotifId="car";
			} else {
				LaunchNotifId=id;
			}
			
			// These slots match GetLaunchNotif's table. An id not listed keeps slot 0.
			if (LaunchNotifId.Equals("dailyfailed")) notifNumber=0;
			else if (LaunchNotifId.Equals("dailycompleted")) notifNumber=1;
			else if (LaunchNotifId.Equals("dailyreminder")) notifNumber=2;
			else if (LaunchNotifId.Equals("fuelrefill")) notifNumber=3;
			else if (LaunchNotifId.Equals("starterpack")) notifNumber=4;
			else if (LaunchNotifId.Equals("upgrade")) notifNumber=5;
			else if (LaunchNotifId.Equals("car")) notifNumber=6;
			else if (LaunchNotifId.Equals("reminder")) notifNumber=7;
			
			NotificationsAndroid.SetNotification(notifNumber,date, title, "Top Boat", title);
		}
	}

	public static void CancelNotification(string id)
	{
	}


	public static void CancelAllNotifications()
	{
		NotificationsAndroid.RemoveAll(true);
	}

	public static void CreateRepeatingNotificationNextWeekday(DayOfWeek day, int hour, int minutes, int id = 0)
	{
		DateTime nearestDay = NearestDay(day, hour);
		// If the target is less than four hours away, or already past, the first firing moves a
		// week later. Example: asking at 15:00 for today at 18:00 gives 3 hours, so next week's
		// date is used.
		if ((nearestDay - DateTime.Now).TotalHours < 4)
		{
			nearestDay = nearestDay.AddDays(7);
		}
		nearestDay = nearestDay.AddMinutes(minutes);
		CreateRepeatingNotification(nearestDay, defaultTitle, defaultMessage, id);
	}
	
	private static void CreateRepeatingNotification(DateTime date, string title, string message, int id = 0)
	{
		// 604800000 ms is 7 days, so the notification repeats weekly.
		NotificationsAndroid.SetRepeatingNotification(id, date, 604800000, "It's been a while", title, message);
	}

	private static DateTime NearestDay(DayOfWeek dayOfWeek, int hour)
	{
		DateTime dt = DateTime.Now;
		// Counts days forward to the wanted weekday, 0 to 6. Example: today Wednesday (3), wanted
		// Monday (1): (1 - 3 + 7) % 7 = 5, so five days ahead. The same weekday gives 0, meaning
		// today.
		int diff = ((int)dayOfWeek - (int)dt.DayOfWeek + 7) % 7;
		DateTime ntd = dt.AddDays(diff);
		return new DateTime(ntd.Year, ntd.Month, ntd.Day, hour, 0, 0, 0, ntd.Kind);
	}

	private static void Save()
	{
		// Stored as five dot-separated bits in the order Allowed, Fuel, Daily, Upgrade, Car, for
		// example "1.1.0.0.0".
		PlayerPrefs.SetString(PrefsKey, BoolExtensions.ToBit(Allowed) +
		              "." + BoolExtensions.ToBit(AskedAboutNotifsFuel) +
					  "." + BoolExtensions.ToBit(AskedAboutNotifsDaily) +
					  "." + BoolExtensions.ToBit(AskedAboutNotifsUpgrade) +
					  "." + BoolExtensions.ToBit(AskedAboutNotifsCar));
		PlayerPrefs.Save();
	}

	private static void Load()
	{
		
		string saveString = PlayerPrefs.GetString(PrefsKey);

		if (!string.IsNullOrEmpty(saveString))
		{
			string[] strings = saveString.Split('.');
			
			Allowed = strings[0] == "1";
			
			AskedAboutNotifsFuel = strings[1] == "1";
			// A string with only two fields leaves the Daily, Upgrade and Car flags at their
			// current values.
			if (strings.Length > 2) {
				AskedAboutNotifsDaily = strings[2] == "1";
				AskedAboutNotifsUpgrade = strings[3] == "1";
				AskedAboutNotifsCar = strings[4] == "1";
			}
		}
	}

	private static string GetTag()
	{
		return "[Notifications] ";
	}

	
}
