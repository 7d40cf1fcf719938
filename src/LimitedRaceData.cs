/*
 * Restricted race data that accepts only the car whose id equals requiredCarId.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class LimitedRaceData : RestrictionRaceData
{
    public string requiredCarId;

    public LimitedRaceData() : base() { }

    public override RaceVariant Variant { get { return RaceVariant.Limited; } }

    public override bool IsCarValid(CarParams carParams)
    {
        return requiredCarId == carParams.id;
    }
}
