/*
 * Provides a clock that never goes backwards across runs. Now returns the latest time seen and
 * saves it to PlayerPrefs as ticks whenever the system clock moves ahead; while the clock is
 * behind, it keeps returning the saved value. Init loads the saved value and must run before the
 * first read of Now, or the stored time is ignored.
 */
using System;
using UnityEngine;

public static class DateTimeStore
{
    private const string PrefsKey = "DTS";

    private static DateTime lastTime;

    public static void Init()
    {
        Load();
    }

    public static DateTime Now
    {
        get
        {
            var sysTime = DateTime.Now;

            if (sysTime < lastTime)
            {
                sysTime = lastTime;
            }
            else if (sysTime > lastTime)
            {
                lastTime = sysTime;
                Save();
            }

            return lastTime;
        }
    }

    private static void Load()
    {
        var pref = PlayerPrefs.GetString(PrefsKey);
        
        if (!string.IsNullOrEmpty(pref))
        {
            // A stored string that is not a whole number makes long.Parse throw.
            lastTime = new DateTime(long.Parse(pref));
        }
        else
        {
            lastTime = DateTime.Now;
        }
    }

    private static void Save()
    {
        PlayerPrefs.SetString(PrefsKey, lastTime.Ticks.ToString());
    }
}
