/*
 * Runs a chain of daily races, one per calendar day counted from the chain's start date, and saves
 * each day's state to PlayerPrefs. Setup stores the races and calls Load, which restores or resets
 * the chain and then calls Refresh. Refresh schedules itself to run again just past each midnight,
 * and it restarts the chain when a day is skipped or the chain ends. RaceFinished records the
 * result, sets a cooldown and saves. The time-based properties all read three shared values:
 * ClearedDay, the chain start date and the cooldown end date.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using DG.Tweening;


public class DailyManager : MonoBehaviour{
	const string PrefsKey = "Daily";
	const char SaveSeparator = ';';
	static DailyManager instance;

	DateTime cooldownEndDate;
	DateTime dailyChainStartDate;
	public DailyRaceData[] races;
	DailyState[] states;

	public static DailyManager Instance {
		get {
			if(instance == null){
				Create();
			}
			return instance;
		}
	}

	public static void Create() {
		instance = CreationHelper.SpawnScriptInstance<DailyManager>(PersistentAnchor.Get());
	}

	public int CooldownSeconds {
		// Remaining cooldown in whole seconds, clamped at zero. The setter counts from now, so
		// assigning 0 ends the cooldown.
		get{ return Mathf.FloorToInt( Mathf.Clamp ((float)(cooldownEndDate - DateTime.Now).TotalSeconds, 0, int.MaxValue) );}
		set { cooldownEndDate = DateTimeStore.Now.AddSeconds(value); }
	}

	int SecondsUntilDayEnd{
		// Seconds until the next local midnight. At 18:00 this is 21600.
		get{ var dt = DateTime.Now.AddDays(1).Subtract(DateTime.Now.TimeOfDay); return Mathf.FloorToInt( Mathf.Clamp ((float)(dt - DateTime.Now).TotalSeconds, 0, int.MaxValue) );}
	}

	/// <summary>
	/// Whole days elapsed since the chain start date, truncated, so the start day itself is day 0.
	/// </summary>
	int DaysFromStart{ get{ return (int)Mathf.Clamp((float)(DateTime.Now - dailyChainStartDate).TotalDays, 0, int.MaxValue); } }

	public int ClearedDay { get; private set; }
	public int CurrentRaceIndex{ get { return DaysFromStart; } }

	public int SecondsUntilReset {
		// Example: on day 2 with ClearedDay 1 this is 86400 plus the seconds to midnight. With
		// ClearedDay 2 it is only the seconds to midnight.
		get{ return (DaysFromStart - ClearedDay) * 24 * 3600 + SecondsUntilDayEnd;}
	}

	public void Setup(DailyRaceData[] races){
		this.races = races;
		states = new DailyState[ races.Length ];
		Load();
	}

	public int GetMaxStep(){
		return races.Length;
	}

	public DailyRaceData GetCurrentRace(){
		return races[ CurrentRaceIndex ];
	}

	public DailyRaceData GetNextRace(){
		// After the last race the next race wraps to the first.
		if (CurrentRaceIndex + 1 == races.Length) {
			return races [0];
		}
		return races [ CurrentRaceIndex + 1 ];
	}

	public bool CanRace(){
		return RaceManager.Instance.GetDailyRaceGroup(0).isUnlocked && CooldownSeconds <= 0;
	}

	public void RaceFinished(bool won){
		// Finishing a race on day 0 restarts the chain so that it begins today.
		if (DaysFromStart == 0) {
			ResetChain ();
		}
		// A race, won or lost, clears today, so skipping tomorrow is what triggers a reset in Refresh.
		ClearedDay = DaysFromStart;
		if (won) {
			states [DaysFromStart] = DailyState.Completed;
			// A win locks racing until midnight, while a loss locks it only for that race's own
			// cooldown.
			CooldownSeconds = SecondsUntilDayEnd;
		} else {
			states [DaysFromStart] = DailyState.ActiveFailed;
			CooldownSeconds = races [ DaysFromStart ].cooldownSeconds;
		}
		Save ();
	}

	public DailyState GetStateForDay(int day){
		// ActiveFailed holds only on the current day. Once asked about on a later day, it turns
		// into Failed and is saved.
		if (day != DaysFromStart && states [day] == DailyState.ActiveFailed) {
			states [day] = DailyState.Failed;
			Save ();
		}
		return states [day];
	}

	public bool IsCurrentRaceRepeated(){
		return states [CurrentRaceIndex] == DailyState.ActiveFailed;
	}

	void Refresh(){
		int day = DaysFromStart;
		// Missing a whole day, running past the last race, or finishing every race with no
		// cooldown left, starts the chain over.
		if (day > (ClearedDay + 1) || day >= GetMaxStep() || AreAllWon() && CooldownSeconds <= 0) {
			Reset ();
		} else {
			if(states[day] == DailyState.Inactive){
				states [day] = DailyState.Active;
				Save ();
			}
		}
		// One second past midnight, so the next run sees the new day.
		this.Reinvoke (() => Refresh(), SecondsUntilDayEnd + 1);	
	}

	void ResetChain(){
		// Start date is midnight of today.
		dailyChainStartDate = DateTimeStore.Now.Subtract(DateTimeStore.Now.TimeOfDay);
		for (int i = 1; i < states.Length; i++) {
			states [i] = DailyState.Inactive;
		}
		states [0] = DailyState.Active;
		// -1 means no day is cleared yet, so day 0 passes the "day > ClearedDay + 1" check in
		// Refresh without a reset.
		ClearedDay = -1;
	}

	void Reset(){
		CooldownSeconds = 0;
		ResetChain();
		Save ();
	}

	void RefreshClearedDay(){
		ClearedDay = -1;
		for (int i = 0; i < states.Length; i++) {
			// Example: states Completed, Active, Inactive on day 2. Index 1 becomes Failed, the
			// loop stops at index 2, and ClearedDay becomes 1.
			if (states [i] == DailyState.Active && i < DaysFromStart) {
				states [i] = DailyState.Failed;
			}
			if (states [i] == DailyState.Inactive || states [i] == DailyState.Active) {
				ClearedDay = i - 1;
				break;
			}
		}

		// No open day was found, so every race is finished. If a cooldown is still running, the
		// last day counts as cleared.
		if (ClearedDay == -1 && CooldownSeconds > 0) {
			ClearedDay = GetMaxStep () - 1;
		}
	}

	public bool AreAllWon(){
		bool res = true;
		for (int i = 0; i < states.Length; i++) {
			// Failed counts as finished here too. An empty array returns true.
			if (states [i] != DailyState.Completed && states [i] != DailyState.Failed) {
				res = false;
			}
		}
		return res;
	}

	void Load(){
		// The saved value has the form "startTicks;stateDigits;cooldownTicksOr0".
		var s = PlayerPrefs.GetString (PrefsKey);
		if(!string.IsNullOrEmpty(s)) {
			var arr = s.Split (SaveSeparator);

			dailyChainStartDate = ParseDate(arr [0]);
			var nums = Helper.ParseStringToIntArray (arr [1]);
			for (int i = 0; i < nums.Length && i < states.Length; i++) {
				states [i] = (DailyState)nums [i];
			}
			// An expired cooldown was saved as "0" and loads as now, which gives zero remaining
			// seconds.
			cooldownEndDate = ParseDate(arr [2]);
			RefreshClearedDay ();

			// More than one day has passed since the last cleared day, so the chain restarts.
			if (DaysFromStart > ClearedDay + 1) {
				Reset ();
			}
		} else {
			Reset();
		}
		Refresh();
	}

	void Save() {
		var sb = new StringBuilder();
		sb.Append(dailyChainStartDate.Ticks).Append(SaveSeparator);
		for (int i = 0; i < states.Length; i++) {
			// Each state is appended as its integer, with no separator between states.
			sb.Append((int)states [i]);
		}
		sb.Append( SaveSeparator );
		sb.Append(DateString(cooldownEndDate));
		PlayerPrefs.SetString(PrefsKey, sb.ToString());
		PlayerPrefs.Save ();
	}

	string DateString(DateTime date){
		// Dates already in the past are stored as "0", which ParseDate turns back into now.
		if (date < DateTime.Now) {
			return "0";
		}
		return date.Ticks.ToString ();
	}

	DateTime ParseDate(string ticksString){
		if (ticksString != "0") {
			long ticks = long.Parse (ticksString);
			return new DateTime (ticks);
		}
		return DateTime.Now;
	}

	void SetNotifications(){
		if (Notifications.Allowed) {
			if (states[CurrentRaceIndex] == DailyState.ActiveFailed) {
				Notifications.CreateNotification ("dailyfailed", DateTime.Now.AddSeconds (CooldownSeconds), StringManager.Get("notif_most_wanted_1"), null);
			} else if (states[CurrentRaceIndex] == DailyState.Completed) {
				// A completed day's cooldown ends at midnight, so this notification fires 6.5
				// hours after midnight.
				Notifications.CreateNotification ("dailycompleted", DateTime.Now.AddSeconds (CooldownSeconds + 3600*6.5f), StringManager.Get("notif_most_wanted_1"), null);
			}  else if (states[CurrentRaceIndex] == DailyState.Active && SecondsUntilDayEnd - 3600*6 > 0){
				// The reminder fires six hours before midnight, and is set only while more than
				// six hours remain.
				Notifications.CreateNotification ("dailyreminder", DateTime.Now.AddSeconds (SecondsUntilDayEnd - 3600*6), StringManager.Get("notif_most_wanted_1"), StringManager.Get("notif_most_wanted_2"));
			}
		}
	}

	public void DebugSetDay(int day) {
		// Back-dates the start date so that the current day index equals day, then marks the
		// earlier days Completed.
		dailyChainStartDate = DateTimeStore.Now.Subtract(DateTimeStore.Now.TimeOfDay).AddDays(-day);
		for (int i = 1; i < states.Length; i++) {
			states[i] = DailyState.Inactive;
		}
		for (int i = 0; i < day; ++i) {
			states[i] = DailyState.Completed;
		}
		states [day] = DailyState.Active;
		RefreshClearedDay ();
		Save ();
	}

	void OnApplicationPause(bool paused){
		if(Global.PauseEventSuppressed()) {
			return;
		}
		if (!paused) {
			Refresh ();
		} else {
			SetNotifications();
		}
	}
	void OnApplicationQuit(){ SetNotifications(); }

	string GetTag(){
		return "[DailyManager] ";
	}
}
