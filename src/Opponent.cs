using System;
using System.Xml.Serialization;

/// <summary>
/// A race opponent: car, rating and engine multiplier from gamedata. Colour, decal and a name for
/// nameless (zone) opponents are picked anew by the Refresh calls at each race.
/// </summary>
[Serializable]
public class Opponent
{
	public string name;
	public int rating;
	/// <summary>
	/// 1 keeps the car's full power; opponents made in code (tutorial) never set it.
	/// </summary>
	public float baseEngineMultiplier = 1f;
	public CarParams carParams;

	[XmlIgnore]
	public CarColorPreset currentColor;
	[XmlIgnore]
	public string currentDecal;
	private string currentName;

	public Opponent()
	{
	}

	/// <summary>
	/// Opponents without a name of their own get a random one from the name pool.
	/// </summary>
	public string Name
	{
		get
		{
			if (currentName == null)
			{
				RefreshName();
			}
			return currentName;
		}
	}

	public void RefreshName()
	{
		currentName = string.IsNullOrEmpty(name) ? GameData.instance.opponentNames.GetRandom() : name;
	}

	/// <summary>
	/// A random colour is drawn again on every call, without fixing the car params' colour.
	/// </summary>
	public void RefreshColor()
	{
		currentColor = carParams.IsColorRandom()
			? CarManager.Instance.GetColor(CarManager.Instance.GetCar(carParams.id).colorIds.GetRandom())
			: carParams.GetColor();
	}

	public void RefreshDecal()
	{
		currentDecal = carParams.GetDecalId();
	}

	/// <summary>
	/// The car's stats with power cut by the share not covered by baseEngineMultiplier, as the
	/// simulator that found the multiplier computes them.
	/// </summary>
	public StatGroup GetStats()
	{
		CarData carData = CarManager.Instance.GetCar(carParams.id);
		StatGroup stats = carParams.Stats;
		stats.power -= (int)(carData.stats.power * (1f - baseEngineMultiplier));
		return stats;
	}

	public float GetPowerMultiplier()
	{
		return GameUtils.GetPowerMultiplier(carParams.Rating, rating);
	}

	public int GetCarTier()
	{
		return CarManager.Instance.GetCar(carParams.id).tier;
	}
}
