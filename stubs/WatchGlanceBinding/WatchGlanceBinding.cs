// Stand-in for the Apple Watch glance plugin: remembers the values it is given, shows nothing.
using System;

public static class WatchGlanceBinding
{
    public static string fuelText, tierText;
    public static DateTime fuelStart;
    public static double fuelReloadDuration;
    public static int maxFuel;
    public static int tier;
    public static string tierLabel;
    public static bool saved;

    public static void SetLocalizedTexts(string fuel, string tierName)
    {
        fuelText = fuel;
        tierText = tierName;
    }

    public static void SetFuelTimer(DateTime start, double reloadDuration, int max)
    {
        fuelStart = start;
        fuelReloadDuration = reloadDuration;
        maxFuel = max;
    }

    public static void SetTier(int newTier, string label)
    {
        tier = newTier;
        tierLabel = label;
    }

    public static void Save()
    {
        saved = true;
    }
}
