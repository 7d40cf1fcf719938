// Stand-in for the iOS Today-widget plugin: remembers the timers and icons it is given, shows nothing.
using System.Collections.Generic;
using UnityEngine;

public static class WidgetBinding
{
    public class Timer
    {
        public string name;
        public int seconds;
        public string completedName;
        public Texture2D icon;
    }

    public static string appName;
    /// <summary>Timers by handle; handles start at 1 (0 means no timer).</summary>
    public static readonly Dictionary<int, Timer> timers = new Dictionary<int, Timer>();
    static int lastHandle;

    public static void Init(string name)
    {
        appName = name;
    }

    public static int SetTimer(string name, int seconds, string completedName)
    {
        lastHandle++;
        SetTimer(lastHandle, name, seconds, completedName);
        return lastHandle;
    }

    public static void SetTimer(int id, string name, int seconds, string completedName)
    {
        Timer timer;
        if (!timers.TryGetValue(id, out timer))
        {
            timer = new Timer();
            timers[id] = timer;
        }
        timer.name = name;
        timer.seconds = seconds;
        timer.completedName = completedName;
    }

    public static void SetIcon(int id, Texture2D icon)
    {
        Timer timer;
        if (timers.TryGetValue(id, out timer)) timer.icon = icon;
    }

    public static void DeleteTimer(int id)
    {
        timers.Remove(id);
    }

    public static void ClearTimers()
    {
        timers.Clear();
    }
}
