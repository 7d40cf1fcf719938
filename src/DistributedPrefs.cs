using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// String prefs kept on the device (one JSON blob in PlayerPrefs) and, once the player allows it,
/// also sent to the cloud as a Play Games snapshot. A snapshot that comes back from the cloud
/// waits in pendingSave until the player decides on it (the save conflict).
/// </summary>
public static class DistributedPrefs
{
    const string PrefsKey = "DistributedPrefs";
    const string AskedKey = "DistributedPrefsAsked";
    const string AllowedKey = "DistributedPrefsAllowed";

    private static Dictionary<string, string> data = new Dictionary<string, string>();

    /// <summary>
    /// The cloud save waiting for the player's decision; null when there is none.
    /// </summary>
    public static string pendingSave;

    public static event Action SaveConflictEvent;

    /// <summary>
    /// Set by GameServices with the first snapshot loaded from the cloud.
    /// </summary>
    public static string loadedAndSnapshot
    {
        get { return pendingSave; }
        set
        {
            pendingSave = value;
            if (SaveConflictEvent != null)
            {
                SaveConflictEvent();
            }
        }
    }

    public static bool Allowed
    {
        get { return PlayerPrefs.GetInt(AllowedKey) == 1; }
    }

    /// <summary>
    /// Loads the device copy; called again after the player allows the cloud.
    /// </summary>
    public static void Init()
    {
        string json = PlayerPrefs.GetString(PrefsKey);
        data = string.IsNullOrEmpty(json) ? new Dictionary<string, string>() : JsonMapper.ToObject<Dictionary<string, string>>(json);
    }

    public static string GetString(string key, string defaultValue)
    {
        string value;
        return data.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        data[key] = value;
        PlayerPrefs.SetString(PrefsKey, JsonMapper.ToJson(data));
    }

    /// <summary>
    /// Writes the device copy to disk and, when allowed, sends it to the cloud.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
        if (Allowed)
        {
            GameServices.SaveSnapshot(PrefsKey, Encoding.UTF8.GetBytes(PlayerPrefs.GetString(PrefsKey)));
        }
    }

    /// <summary>
    /// The player is asked once.
    /// </summary>
    public static bool CanAsk()
    {
        return PlayerPrefs.GetInt(AskedKey) == 0;
    }

    /// <summary>
    /// This platform has no permission dialog for the cloud, so the answer is no: Allowed stays
    /// false when the callback runs.
    /// </summary>
    public static void AskForPermission(Action callback)
    {
        PlayerPrefs.SetInt(AskedKey, 1);
        PlayerPrefs.Save();
        callback();
    }

    public static bool SaveConflictExists()
    {
        return pendingSave != null;
    }

    public static void ClearSaveConflict()
    {
        pendingSave = null;
    }
}
