/*
 * Holds one car's definition as read by XmlSerializer, and derives stats and ratings from it for a
 * given set of upgrade levels. Init must run after deserialization to index upgradeGroupsRaw by
 * type into upgradeGroups. Every upgrade lookup goes through that dictionary, so calling one
 * before Init fails on a null reference. Upgraded stats add each group's difference from level 0
 * to the chosen level onto the base stats. The upgraded rating adds the rankModifier of each
 * chosen level onto ratingBase. Decal and part-group helpers search the car's own arrays, and
 * element 0 serves as the default.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
[XmlTypeAttribute("car")]
public class CarData
{
	[XmlAttribute("id")]	
	public string id = "0";
	public StatGroup stats = new StatGroup();
	[XmlElement("name")]	
	public string displayName = "DefaultName";
	[XmlElement("model")]	
	public string modelId = "0";
	[XmlElement("manufacturer")]	
	public string manufacturerId = "0";
	[XmlElement("icon")]
	public string iconId;

	public bool buyable;
	public int tier;
	public Price price;
	/// <summary>
	/// Not serialized; Init builds it from upgradeGroupsRaw.
	/// </summary>
	[XmlIgnore]
	public Dictionary<UpgradeType, UpgradeGroup> upgradeGroups;
	public int xpForBuying;
	public int deliveryTime;
	public int deliverySkipCost;
	
	public bool upgradable = true;
	/// <summary>
	/// The default holds one group per upgrade type, and XML data replaces the whole array. Init
	/// keys the groups by type, so two groups that share a type make Dictionary.Add throw
	/// ArgumentException.
	/// </summary>
	[XmlArray("upgradeGroups")]
	public UpgradeGroup[] upgradeGroupsRaw = new UpgradeGroup[]
	{
		new UpgradeGroup(UpgradeType.Engine),
		new UpgradeGroup(UpgradeType.Turbo),
		new UpgradeGroup(UpgradeType.Intake),
		new UpgradeGroup(UpgradeType.Nitro),
		new UpgradeGroup(UpgradeType.Body),
		new UpgradeGroup(UpgradeType.Tires),
		new UpgradeGroup(UpgradeType.Gearbox)
	};
	public int ratingBase;
	public int ratingMax;
	public int[] colorIds = new int[1];
	public CarDecalData[] decals = new CarDecalData[]{ new CarDecalData() };
	public DriveType driveType;
	[XmlArrayItem("engineProfile")]
	public EngineProfile[] engineProfiles = new EngineProfile[] {new EngineProfile(), new EngineProfile()};
	public CarPartGroupData[] partGroups = new CarPartGroupData[0];

	public CarData()
	{
	}

	public void Init()
	{
		upgradeGroups = new Dictionary<UpgradeType, UpgradeGroup>();
		foreach( UpgradeGroup ug in upgradeGroupsRaw)
		{
			upgradeGroups.Add( ug.type, ug);
		}
	}

	/// <summary>
	/// Gets the upgrade rating for an upgrade type and level
	/// </summary>
	/// <returns>The a upgrade rating.</returns>
	public int GetUpgradeRating(UpgradeType type, int level)
	{
		return upgradeGroups[type].upgrades[level].rankModifier;
	}

	public Upgrade GetUpgrade(UpgradeType type, int upgradeLevel)
	{
		return upgradeGroups[type].upgrades[upgradeLevel];
	}

	/// <summary>
	/// Gets the difference between upgrades.
	/// </summary>
	/// <param name="upgradeType">Upgrade type.</param>
	/// <param name="startLevel">Start level.</param>
	/// <param name="endLevel">End level.</param>
	/// <returns>The a difference between upgrade values.</returns>
	public StatGroup GetDifferenceBetweenUpgrades(UpgradeType upgradeType, int startLevel, int endLevel)
	{
		 return upgradeGroups[upgradeType].DifferenceBetween(startLevel,endLevel);
	}

	/// <summary>
	/// Gets the upgraded stats.
	/// </summary>
	/// <returns>The upgraded stats.</returns>
	/// <param name="upgradeLevels">Upgrade levels.</param>
	public StatGroup GetUpgradedStats(UpgradeVals upgradeLevels)
	{
		StatGroup stats = this.stats;
		// Enumerates every UpgradeType value, so upgradeGroups needs an entry for each one or the
		// indexer throws KeyNotFoundException.
		foreach( UpgradeType up in Enum.GetValues(typeof(UpgradeType)))
		{
			// Adds the change from level 0 to the chosen level. For example, Engine at level 3
			// adds DifferenceBetween(0, 3).
			stats += upgradeGroups[up].DifferenceBetween(0, upgradeLevels[up]);
		}

		return stats;
	}

	public int GetUpgradedRating(UpgradeVals upgradeLevels)
	{
		int upgradeRating = 0;
		
		foreach( UpgradeType type in Enum.GetValues(typeof(UpgradeType)))
		{
			// Uses the rankModifier stored at the chosen level directly rather than a difference
			// from level 0. Example: ratingBase 100 with modifiers that sum to 14 returns 114.
			upgradeRating += GetUpgrade(type,upgradeLevels[type]).rankModifier;
		}
		
		return ratingBase + upgradeRating;
	}

	public EngineProfile GetEngineProfile(int engineLevel)
	{
		EngineProfile prof = null;
		
		// The loop runs from the last profile down to the first, so the highest-index profile whose
		// upgradeLevel is at or below engineLevel wins. The result is null if none qualifies.
		for(int i = engineProfiles.Length - 1; i >= 0; i --)
		{
			if(engineProfiles[i].upgradeLevel <= engineLevel)
			{
				prof = engineProfiles[i];
				break;
			}
		}
		
		return prof;
	}

	public CarDecalData GetCarDecal(string id)
	{
		// Array.Find returns the element type's default value when no decal has this id.
		return Array.Find(this.decals, d => d.decalId == id);
	}

	public CarDecalData GetDefaultCarDecal()
	{
		// Throws IndexOutOfRangeException if decals is empty.
		return this.decals[0];
	}

	public bool IsDecalAvailable(string id)
	{
		return Array.Exists(this.decals, d => d.decalId == id);
	}

	public string GetDefaultPartGroupId()
	{
		// The first part group is the default, and the result is null when the car has none.
		return partGroups.Length > 0 ? partGroups[0].id : null;
	}

	public bool HasPartGroups()
	{
		return partGroups.Length > 0;
	}

	public override string ToString ()
	{
		return string.Format ("[CarData: id={0}, stats={1}, displayName={2}, modelId={3}, manufacturerId={4}, iconId={5}, buyable={6}, tier={7}, price={8}, colorIds={9}, engineProfiles={10}]", id, stats, displayName, modelId, manufacturerId, iconId, buyable, tier, price, colorIds.ToPrintableString(), engineProfiles.ToPrintableString());
	}
}
