/*
 * A restricted race that accepts only cars whose manufacturer, looked up by car id through
 * CarManager, equals requiredManufacturerId.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class BrandRaceData : RestrictionRaceData
{
    public string requiredManufacturerId;

    public BrandRaceData()
        : base()
    {
    }

    public override RaceVariant Variant { get { return RaceVariant.Brand; } }

    public override bool IsCarValid(CarParams carParams)
    {
        CarData data = CarManager.Instance.GetCar(carParams.id);
        return data.manufacturerId == requiredManufacturerId;
    }
}
