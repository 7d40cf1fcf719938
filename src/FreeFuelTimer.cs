/*
 * A persistent singleton that counts down to free fuel refills and credits the fuel when each
 * refill is due. The countdown is defined by timerStart and currentRefillTime; NextRefillSeconds
 * is derived from them. The start time is saved to PlayerPrefs so that the timer resumes after a
 * restart. PlayerData change events start or stop the timer. A refill takes FastRefillSeconds
 * while fuel is below 2 and BaseRefillSeconds otherwise.
 */
using UnityEngine;
using System;

public class FreeFuelTimer : MonoBehaviour {
	static FreeFuelTimer instance;
	const string prefsKey = "FFT";

	public static FreeFuelTimer Instance {
		get {
			if(instance == null){
				Create();
			}
			return instance;
		}
	}
	
	public static void Create() {
		instance = CreationHelper.SpawnScriptInstance<FreeFuelTimer>(PersistentAnchor.Get());
		instance.Init ();
	}

	int lastWatchFuel = -1;
	DateTime timerStart;
	int currentRefillTime;
	public int BaseRefillSeconds { get; set; }
	public int FastRefillSeconds { get; set; }
        
	public int NextRefillSeconds {
		get {
			return (int)( currentRefillTime - (DateTime.Now - timerStart).TotalSeconds );
		}
		private set{
			// Back-dates timerStart so that the getter returns value. For example, with a
			// 300-second refill, setting 100 puts the start 200 seconds in the past.
			timerStart = DateTime.Now.Subtract( TimeSpan.FromSeconds(currentRefillTime - value) );
		}
	}
	
	bool running;
	public bool IsRunning { get { return running; } }

	void Init(){
		Init ( GameData.instance.fuelRefillSeconds );
	}

	void Init(int refillSeconds) {
		this.FastRefillSeconds = 5 * 60;
		this.BaseRefillSeconds = refillSeconds;
		this.currentRefillTime = GetRefillTime();
		Load ();
		RefreshWatch ();
		PlayerData.ChangedEvent += PlayerDataChanged;
		PlayerData.UnlimitedFuelBoughtEvent += UnlimitedFuelBought;
	}

	public void StartTimer() {
		if (!running) {
			RestartTimer();
		} else {
			RefreshTimer ();
		}
	}

	public void RestartTimer() {
		NextRefillSeconds = GetRefillTime ();
		this.Reinvoke (TimerFinished, NextRefillSeconds);
		running = true;
		Save ();
	}

	public void RefreshTimer(){
		if (PlayerData.IsFuelFull ()) {
			StopTimer ();
		} else if (NextRefillSeconds < 0) {
			TimerFinished ();
		} else {
			// Caps the remaining time at the current refill length. For example, 1000 seconds left
			// when fuel drops below 2 becomes 300.
			var seconds = Mathf.Clamp (NextRefillSeconds, 0, GetRefillTime ());
			currentRefillTime = GetRefillTime ();
			NextRefillSeconds = seconds; 
			this.Reinvoke (TimerFinished, NextRefillSeconds);
			running = true;
		}
	}

	void TimerFinished() {
		int fuel = PlayerData.Fuel;
		// Example: fuel 0, fast 300, base 1800, 700 seconds elapsed gives 701. Fuel 0 consumes 300
		// (401 left) and fuel 1 consumes 300 (101 left). Fuel 2 needs 1800, so the loop stops: 2
		// fuel is added and the next refill is due in 1699 seconds.
		int secondsThroughout = (int)(DateTime.Now - timerStart).TotalSeconds + 1;
		int fuelicn = 0;
		int time;
		while( (time = GetRefillTime(fuel)) <= secondsThroughout ) {
			fuelicn++;
			fuel++;
			secondsThroughout -= time;
		}

		var remainder = secondsThroughout;
		currentRefillTime = GetRefillTime (fuel);
		NextRefillSeconds = currentRefillTime - remainder;
		if (fuelicn > 0) {
			PlayerData.AddFuel (fuelicn);
		}
		RefreshTimer ();
		Save ();
	}

	public int GetRefillTime() {
		return GetRefillTime(PlayerData.Fuel);
	}

	int GetRefillTime(int currentFuel) {
		if (currentFuel < 2) {
			return FastRefillSeconds;
		} 
		return BaseRefillSeconds;
	}

	public int GetFullRefillTime(){
		if (PlayerData.UnlimitedFuel) {
			return 0;
		}
		int sum = NextRefillSeconds;
		int fuel = PlayerData.Fuel;
		int max = PlayerData.MaxFuel;
		// Adds the refills still needed after the one in progress. For example, with fuel 3 and
		// max 5 the result is NextRefillSeconds plus GetRefillTime(4).
		while(fuel < max - 1) {
			fuel++;
			sum += GetRefillTime (fuel);
		}
		return sum;
	}

	public void StopTimer() {
		running = false;
		this.CancelInvoke (TimerFinished);
	}

	void RefreshWatch(){}

	void Save() {
		// Only a running timer stores its start ticks. Load ignores an empty value.
		PlayerPrefs.SetString(prefsKey, running ? timerStart.Ticks.ToString() : null);
	}

	void Load() {
		var s = PlayerPrefs.GetString (prefsKey);
		if (!string.IsNullOrEmpty (s)) {
			timerStart = new DateTime(long.Parse(s));
			RefreshTimer();
		}
	}

	void PlayerDataChanged() {
		if (!PlayerData.IsFuelFull ()) {
			StartTimer ();
		} else {
			StopTimer ();
		}
		if (lastWatchFuel != PlayerData.Fuel) {
			lastWatchFuel = PlayerData.Fuel;
			RefreshWatch();
		}
	}

	void UnlimitedFuelBought() {
		RefreshWatch ();
	}

	void OnApplicationPause(bool pause){
		if(Global.PauseEventSuppressed()) {
			return;
		}
		if (!pause) {
			RefreshTimer ();
		} else {
			SetNotifs();
		}
	}

	void OnApplicationQuit(){ SetNotifs (); }
	
	void SetNotifs(){
		if (!PlayerData.IsFuelFull ()) {
			Notifications.CreateNotification ("fuelrefill", DateTime.Now.AddSeconds (Instance.GetFullRefillTime()), StringManager.Get("notif_fuel_refilled"), string.Empty);
		}
	}
}
