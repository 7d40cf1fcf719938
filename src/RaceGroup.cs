using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The races of one kind in one tier, with their place on the map. Progress, if any, lives in the
/// subclasses, which RaceManager saves through GetSaveString and LoadFromString.
/// </summary>
[Serializable]
public abstract class RaceGroup<T> where T : RaceData, new()
{
	public T[] races = new T[0];
	public bool isUnlocked;
	public string mapPicId;
	public Vector2 mapPosition;
	public float mapScale = 1f;

	[XmlIgnore]
	public int Tier { get; set; }

	public virtual string MapPicId
	{
		get { return mapPicId; }
	}

	public string MapNameId
	{
		get { return DefaultNameId; }
	}

	public abstract string DefaultNameId { get; }

	public abstract string DefaultDescriptionId { get; }

	public RaceVariant Variant
	{
		get { return new T().Variant; }
	}

	public abstract T GetCurrentRace();

	public virtual bool CanRace()
	{
		return isUnlocked;
	}

	/// <summary>
	/// Gives the group and its races their 1-based tier; races without their own name or
	/// description ids take the group's defaults.
	/// </summary>
	public virtual void Setup(int tier)
	{
		Tier = tier;
		foreach (T race in races)
		{
			race.Tier = tier;
			if (string.IsNullOrEmpty(race.nameId))
			{
				race.nameId = DefaultNameId;
			}
			if (string.IsNullOrEmpty(race.descriptionId))
			{
				race.descriptionId = DefaultDescriptionId;
			}
		}
	}

	public virtual string GetSaveString()
	{
		return string.Empty;
	}

	public virtual void LoadFromString(string savedString)
	{
	}
}
