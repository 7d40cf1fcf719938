using UnityEngine;
using System.ComponentModel;

/// <summary>
/// Runtime configuration for one car (upgrades, colour, decal, part group), with rating and stats
/// cached until the upgrades change.
/// </summary>
[System.Serializable]
public class CarParams
{
	public string id = "1";
	public string decalId = "1";
	public UpgradeVals upgradeLevels;

	public const int RandomColorId = -1;
	public const string RandomDecalId = "random";

	/// <summary>
	/// -1 means a colour is picked from the car's colorIds on the first GetColor call.
	/// </summary>
	public int colorId = RandomColorId;

	public int decalColorId;

	[DefaultValue(null)]
	public string partGroupId;

	private StatGroup stats;
	private int rating;
	private int? simdPlayerTime = null;


	/// <summary>
	/// Starts dirty so the first read of Stats or Rating computes them.
	/// </summary>
	private bool dirty = true;

	public CarParams()
	{
	}

	public StatGroup Stats
	{
		get
		{
			if(dirty)
				Refresh();
			return stats;
		}
	}

	public int Rating
	{
		get
		{
			if(dirty)
				Refresh();
			return rating;
		}
	}

	/// <summary>
	/// Refreshes the upgrade dependant fields...
	/// </summary>
	public void Refresh()
	{
		CarData carData = CarManager.Instance.GetCar(id);
		// Throws if id is not in the catalogue, because GetCar returns null.
		stats = carData.GetUpgradedStats(upgradeLevels);	
		rating = carData.GetUpgradedRating(upgradeLevels);

		// Empty and "0" decal ids are replaced by the car's default decal. "random" is kept.
		if (string.IsNullOrEmpty(decalId) || decalId == "0")
		{
			decalId = carData.GetDefaultCarDecal().decalId;
		}
		
		dirty = false;
	}
	
	public void SetUpgrades(UpgradeVals upgradeLevels)
	{
		this.upgradeLevels = upgradeLevels;
		// Changing upgradeLevels directly does not set the dirty flag, so Rating would stay stale.
		// Use this method.
		dirty = true;
	}

	/// <summary>
	/// Determines whether this instance is color random.
	/// </summary>
	/// <returns><c>true</c> if this instance is color random; otherwise, <c>false</c>.</returns>
	public bool IsColorRandom()
	{
		return colorId == RandomColorId;
	}
	
	/// <summary>
	/// Sets the color identifier.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void SetColorId(int id)
    {
        colorId = id;
	}

	/// <summary>
	/// Gets the color of the car.
	/// </summary>
	/// <returns>The color.</returns>
	public CarColorPreset GetColor()
	{
		if (IsColorRandom()) 
		{
			CarData carData = CarManager.Instance.GetCar (id);
			// Fixes the random pick, so later calls return the same colour.
			colorId = carData.colorIds.GetRandom();
		}
		return CarManager.Instance.GetColor(colorId);
	}

	/// <summary>
	/// Gets the id of the decal.
	/// </summary>
	/// <returns>The decal identifier.</returns>
	public string GetDecalId()
	{
		if (IsDecalRandom()) 
		{
			CarData carData = CarManager.Instance.GetCar (id);
			// Unlike colour, a random decal is picked anew on every call.
			return carData.decals.GetRandom().decalId;
		}

		return decalId;
	}

	/// <summary>
	/// Determines whether this instance is decal random.
	/// </summary>
	/// <returns><c>true</c> if this instance is decal random; otherwise, <c>false</c>.</returns>
	public bool IsDecalRandom()
	{
		return decalId == RandomDecalId;
	}

	/// <summary>
	/// Gets the car decal.
	/// </summary>
	/// <returns>The car decal.</returns>
	public CarDecalData GetCarDecal()
	{
		return CarManager.Instance.GetCar(id).GetCarDecal(decalId);
	}

	/// <summary>
	/// Gets the part group.
	/// </summary>
	/// <returns>The part group.</returns>
	public CarPartGroupData GetCarPartGroup()
	{
		return string.IsNullOrEmpty(partGroupId) ? null : CarManager.Instance.GetPartGroup(id, partGroupId);
	}

	/// <summary>
	/// Gets the color of the decal.
	/// </summary>
	/// <returns>The decal color.</returns>
	public Color GetDecalColor()
	{
		return CarManager.Instance.GetDecalColor(decalColorId);
	}

	/// <summary>
	/// Gets the sim time.
	/// </summary>
	/// <returns>The sim time.</returns>
	/// <param name="force">Force.</param>
	public int GetSimTime(bool force = false, bool forceBoosted = false)
	{
		// The simulated time is cached after the first run and recomputed only when forced.
		// Upgrade changes do not clear it.
		if(simdPlayerTime == null || force)
		{
			GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
			sim.Setup(this, 0.25f, -1, PlayerData.MechanicRaces > 0 || forceBoosted);
			simdPlayerTime = sim.SimulateCompletionTime(1.0f);
			// The simulator is a scene object, so it must be destroyed after each run.
			Object.Destroy(sim.gameObject);
		}
		
		return (int)simdPlayerTime;
	}
	
	public override string ToString ()
	{
		return string.Format ("[CarParams: id={0}, decalId={1}, upgradeLevels={2}, colorId={3}, partGroupId={4}]", id, decalId, upgradeLevels, colorId, partGroupId);
	}
}
