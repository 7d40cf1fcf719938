/*
 * Data for a daily race: day, cooldown, a criminal picture index, and car model and name overrides
 * that default to "Police_1" and empty. Every car is accepted.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DailyRaceData : RaceData
{
    public int day;
    public int cooldownSeconds;
    public int criminalPicIndex = 0;

    public string carModelOverride = "Police_1";
    public string carNameOverride = string.Empty;

    public DailyRaceData() : base()
    {
    }

    public override RaceVariant Variant
    {
        get { return RaceVariant.Daily; }
    }

    public override bool IsCarValid(CarParams carParams)
    {
        return true;
    }
}
