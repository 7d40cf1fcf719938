/*
 * Holds a boss race's picture and text id overrides and reports the Boss variant.
 */
using System;
using UnityEngine;

[Serializable]
public class BossRaceData : RaceData
{
    bool beaten = false;
    public string picIdOverride = null;
    public string winTextId = null;
    public string loseTextId = null;
    public string entryTextId = null;

    public BossRaceData() : base()
    {
    }

    public override RaceVariant Variant
    {
        get { return RaceVariant.Boss; }
    }
}
