using System;
using System.Xml.Serialization;

/// <summary>
/// One race as gamedata holds it. Tier and, where gamedata leaves them empty, the name and
/// description ids are filled by the owning group's Setup.
/// </summary>
[Serializable]
public abstract class RaceData
{
	public RaceDistance distance;
	/// <summary>
	/// Car tiers allowed to enter, separated by ';', such as "2;3"; empty allows every tier.
	/// </summary>
	public string allowedTiers;
	public Reward winReward;
	public Reward loseReward;
	public int idealShiftCashBonus;
	public int idealStartCashBonus;
	/// <summary>
	/// Opponent's time in milliseconds.
	/// </summary>
	public int targetTime;
	public Opponent opponent;
	/// <summary>
	/// Map tier to race on instead of the race's own tier.
	/// </summary>
	public int? mapTierOverride;
	public int fuelCost = 1;
	public string nameId;
	public string descriptionId;

	[XmlIgnore]
	public int Tier { get; set; }

	public string NameId { get { return nameId; } }

	public string DescriptionId { get { return descriptionId; } }

	public abstract RaceVariant Variant { get; }

	public virtual Opponent GetOpponent()
	{
		return opponent;
	}

	/// <summary>
	/// The car's tier must be one of allowedTiers.
	/// </summary>
	public virtual bool IsCarValid(CarParams carParams)
	{
		CarData carData = CarManager.Instance.GetCar(carParams.id);
		return new RaceRequirementGroup(this, carParams, carData).IsTierAllowed(carData.tier);
	}
}
