/*
 * Holds audio and notification settings in static fields, saves them to PlayerPrefs and raises
 * change events so listeners can apply new volumes. Mute is a runtime override: while it is set,
 * the volume getters report 0 but the stored volumes are untouched. Save writes the stored values,
 * not the muted ones. Load clamps saved volumes to 0..1 and falls back to the defaults if reading
 * throws.
 */
using UnityEngine;
using System;
using EventExtensions;

public static class Options
{
    private const string MusicVolumePrefsKey = "OptionsMusicVol";
    private const string SoundVolumePrefsKey = "OptionsSoundVol";
    private const string NotificationPrefsKey = "NotifEnabled";

    private const float DefaultMusicVolume = 1.0f;
    private const float DefaultSoundVolume = 1.0f;

    private const bool DefaultNotifications = true;
	

    private static bool mute = false;
    private static float musicVolume = DefaultMusicVolume;
    private static float soundVolume = DefaultSoundVolume;
    private static bool notificationsEnabled = DefaultNotifications;

    public static event EventDelegate MusicVolumeChangedEvent;
    public static event EventDelegate SoundVolumeChangedEvent;

    public static bool Mute {
        get { return mute; }
        // Both events fire on every assignment, even when the value is unchanged, because the
        // effective volume of both channels depends on mute.
        set { mute = value; MusicVolumeChangedEvent.Fire(); SoundVolumeChangedEvent.Fire(); }
    }

    public static float MusicVolume 
	{
		get { return mute ? 0.0f : musicVolume; }
		set
		{
			// The event fires only on an actual change. Nothing is saved here, unlike in the
			// Enabled setters.
			if (musicVolume != value)
            {
                musicVolume = value;
				MusicVolumeChangedEvent.Fire();
			}
		}
	}
	
	public static bool MusicEnabled 
	{
		// Reads the effective volume, so a muted game reports music as disabled.
		get { return !Mathf.Approximately(MusicVolume, 0.0f); }
		set
		{
			// Enabling restores the default 1.0, not an earlier custom level.
			MusicVolume = value ? DefaultMusicVolume : 0.0f;
			Save();
		}
	}
	
	public static float SoundVolume 
	{
		get { return mute ? 0.0f : soundVolume; }
		set
		{
			if (soundVolume != value)
			{
				soundVolume = value;
				SoundVolumeChangedEvent.Fire();
			}
		}
	}
	
	public static bool SoundEnabled
	{
		get { return !Mathf.Approximately(SoundVolume, 0.0f); }
		set
		{
			SoundVolume = value ? DefaultSoundVolume : 0.0f;
			Save();
		}
	}
	
	public static bool NotificationsEnabled
	{
		get { return notificationsEnabled; }
		set 
		{ 
			notificationsEnabled = value;
			Save();
		}
	}

	public static void Save()
	{
		PlayerPrefs.SetFloat(MusicVolumePrefsKey, musicVolume);
		PlayerPrefs.SetFloat(SoundVolumePrefsKey, soundVolume);
		// ToBit stores the flag as 1 or 0, and Load treats only 1 as enabled.
		PlayerPrefs.SetInt(NotificationPrefsKey, notificationsEnabled.ToBit());
		PlayerPrefs.Save();
	}

	public static void Reset()
	{
		musicVolume = DefaultMusicVolume;
		soundVolume = DefaultSoundVolume;
		// Mute is not reset, no events fire and nothing is saved.
		notificationsEnabled = DefaultNotifications;
	}

	public static void Load()
	{
		try
		{
			musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(MusicVolumePrefsKey, DefaultMusicVolume));
			soundVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(SoundVolumePrefsKey, DefaultSoundVolume));
			notificationsEnabled = PlayerPrefs.GetInt(NotificationPrefsKey, DefaultNotifications.ToBit()) == 1;
		}
		catch(Exception)
		{
			Reset();
		}
	}
}
