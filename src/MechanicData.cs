/*
 * Mechanic settings: a list of help offers serialized as "helpData" elements, a full refill cost
 * and a help power multiplier.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class MechanicData
{
    [XmlArrayItem("helpData")]
    public MechanicHelpData[] helpDatas = new MechanicHelpData[] { new MechanicHelpData() };

    public int fullRefillCost = 6;

    public float helpPowerMultiplier = 1.05f;
}


/// <summary>
/// One help offer with a premium cost, a race count and an upgrade percent; the parameterless
/// constructor leaves all three at zero.
/// </summary>
[Serializable]
public class MechanicHelpData
{
    public int premiumCost;
    public int raceCount;
    public int percentUpgrade;

    public MechanicHelpData()
    {
    }

    public MechanicHelpData(int premiumCost, int raceCount, int percentUpgrade)
    {
        this.premiumCost = premiumCost;
        this.raceCount = raceCount;
        this.percentUpgrade = percentUpgrade;
    }
}
