/*
 * Keeps a string-to-string save dictionary in memory and writes it through DistributedPrefs as one
 * JSON object under the key "Main". Instance creates the single manager lazily, attaches it under
 * PersistentAnchor, and loads existing data at creation. SetString records a change and starts a
 * two-second countdown that Update runs down; Save then stamps the "version" key, serializes and
 * flushes. Pause, focus loss and quit flush a pending countdown at once.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;


public class SaveManager : MonoBehaviour {
	
	const string PREFS_KEY = "Main";
	const string SAVE_VERSION = "1";
	
	private static SaveManager instance;
	private Dictionary<string, string> save = new Dictionary<string, string>(); 
	
	private bool hasChanges = false;
	static public bool isForcedDelayedSave;
	
	public static SaveManager Instance 
	{
		get 
		{
			if (instance == null) 
			{
				Create ();
			}
			return instance; 
		}

	}
	

	
	public bool SuppressSaves {
		get;
		set;
	}
	
	public static void Create() {
		instance = CreationHelper.SpawnScriptInstance<SaveManager>(PersistentAnchor.Get());
		instance.Init();
	}
	
	/// <summary>
	/// Update stays disabled until a change starts the countdown, so an idle manager does no
	/// per-frame work.
	/// </summary>
	private void Init() {
		enabled = false; // disable updating
		
		Load();
	}
	
	public void SetString(string key, string data) {
		if (save.ContainsKey(key)) {
			save[key] = data;
		} else {
			save.Add(key, data);
		}
		hasChanges = true;
		
		// Only the first change starts the timer; later changes while it runs do not extend it.
		// Example: writes at 0 s and 1.2 s give one save at 2 s holding both values.
		if (!IsSaving()) {
			timeUntilSave = saveTime;
			enabled = true; // enable updating
		}
	}
	
	public string GetString(string key) {
		
		if (save.ContainsKey(key)) {
			return save[key];
		}
		
		return null;
	}
	
	void Save(bool force = false) {
		if (hasChanges || force) {
			if (save.ContainsKey("version")) {
				save["version"] = SAVE_VERSION;
			} else {
				save.Add("version", SAVE_VERSION);
			}
			
			string json = JsonMapper.ToJson(save);
			DistributedPrefs.SetString(PREFS_KEY, json);
			
			timeUntilSave = -1f;
			enabled = false; // disable updating
			PlayerPrefs.Save();
		}
	}
	
	void Update() {
		// While suppressed, the countdown is frozen rather than lost, so saving resumes when the
		// flag clears.
		if (SuppressSaves) {
			return;
		}
		
		if (timeUntilSave > 0f) {
			timeUntilSave -= Time.deltaTime;
			
			if (timeUntilSave <= 0f) {
				Save(false);
			}
		}		
	}

	
	private float timeUntilSave = -1f;
	private float saveTime = 2f; // time of the delay
	
	bool IsSaving() {
		return timeUntilSave > 0f;
	}

	
	
	public void ForceDelayedSave()
	{
		isForcedDelayedSave = true;
		Invoke("ForceSave", 0.0f);
	}
	
	public void ForceSave() {
		Save(true);
	}
	
	public void Load() {
		string json = DistributedPrefs.GetString(PREFS_KEY, string.Empty);
		
		// An empty or absent stored string leaves the current dictionary as it is.
		if (String.IsNullOrEmpty(json)) {
			return;
		}
		
		save = JsonMapper.ToObject <Dictionary<string, string>>(json);		
	}
	
	
	public void ForceLoadFromString(string forcedLoad)
	{
		string json = forcedLoad;
		
		if (String.IsNullOrEmpty(json)) {
			return;
		}
		
		save = JsonMapper.ToObject <Dictionary<string, string>>(json);
		ForceSave();
	}

	
	void OnApplicationPause(bool paused) {
		if (Global.PauseEventSuppressed()) {
			return;
		}
		
		if (paused) {
			if (IsSaving()) {
				Save();
			}
			
			DistributedPrefs.Save();
		}
	}
	
	void OnApplicationFocus(bool focused) {
		if (!focused) {
			// save only if paused and focus has been lost, 
			// otherwise saves everytime during the normal pause
			if (IsSaving()) {
				Save();
			}
		}
	}
	
	void OnApplicationQuit() {
		if (IsSaving()) {
			Save();
		}
		
		DistributedPrefs.Save();
	}

	private static string GetTag() {
		return "[SaveManager] ";
	}
}
