/*
 * Collects the car restrictions of one race from its data: a tier list parsed from a ';'-separated
 * string, plus a required car, manufacturer or maximum rating read from the matching RaceData
 * subclass.
 */
using System;

[Serializable]
public class RaceRequirementGroup
{
	public RaceData raceData;

	public bool tierRequired;

	public int[] allowedTiers;

	public string carRequired;

	public string manuRequired;

	public int? ratingRequired;

	public RaceRequirementGroup(RaceData raceData, CarParams carParams, CarData carData)
	{
		this.raceData = raceData;
		if (!string.IsNullOrEmpty(raceData.allowedTiers))
		{
			allowedTiers = Helper.ParseStringToIntArray(raceData.allowedTiers, ';');
			tierRequired = true;
		}
		// The subclass checks are independent, so each check that matches fills its own field.
		if (raceData is LimitedRaceData)
		{
			LimitedRaceData limitedRaceData = raceData as LimitedRaceData;
			carRequired = limitedRaceData.requiredCarId;
		}
		if (raceData is BrandRaceData)
		{
			BrandRaceData brandRaceData = raceData as BrandRaceData;
			manuRequired = brandRaceData.requiredManufacturerId;
		}
		if (raceData is ModifiedRaceData)
		{
			ModifiedRaceData modifiedRaceData = raceData as ModifiedRaceData;
			ratingRequired = modifiedRaceData.maxRating;
		}
	}

	/// <summary>
	/// Returns the last listed tier, not the largest, so "2;3" gives 3; with no tier list it
	/// returns 5.
	/// </summary>
	public int GetHighestAllowedTier()
	{
		if (!tierRequired)
		{
			return 5;
		}
		return allowedTiers[allowedTiers.Length - 1];
	}

	/// <summary>
	/// Without a tier list, every tier is allowed; otherwise the tier must appear in the list.
	/// </summary>
	public bool IsTierAllowed(int tier)
	{
		if (!tierRequired)
		{
			return true;
		}
		bool result = false;
		for (int i = 0; i < allowedTiers.Length; i++)
		{
			if (allowedTiers[i] == tier)
			{
				result = true;
				break;
			}
		}
		return result;
	}
}
