/*
 * Progressable race data for master races that holds a required car id and reports the Master
 * variant.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class MasterRaceData : ProgressableRaceData
{
    public string requiredCarId;

    public MasterRaceData()
        : base()
	{
	}

    public override RaceVariant Variant { get { return RaceVariant.Master; } }
}
