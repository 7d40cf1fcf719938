/*
 * Progressable race data that reports the Influence variant.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class InfluenceRaceData : ProgressableRaceData
{
    public InfluenceRaceData() : base() { }

    public override RaceVariant Variant
    {
        get { return RaceVariant.Influence; }
    }
}
