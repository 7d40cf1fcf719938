/*
 * Street race map item that rates the current player car against its zone group with one to three
 * centered stars. One star if the car's tier is below the group's, three if the Pro race is not
 * Impossible for the car's simulated quarter time, two if only the Amateur race is, and otherwise
 * one. The stars are spaced 20 units apart around the center.
 */
using UnityEngine;

public class StreetRaceMapItem : RaceMapItem 
{
	const string PrefabPath = "Prefabs/MapItems/StreetRaceMapItem";

	public GameObject[] stars;
	
	private ZoneRaceGroup raceGroup;
	
	private float elemWidth = 20.0f;

	public static new StreetRaceMapItem Create()
	{
		return CreationHelper.Spawn<StreetRaceMapItem>(PrefabPath, Vector3.zero);
	}

	public override void Setup<ZoneRaceData>(RaceGroup<ZoneRaceData> raceGroup)
	{
		base.Setup(raceGroup);

		// Refresh reads this field, so it depends on the group being a ZoneRaceGroup.
		this.raceGroup = raceGroup as ZoneRaceGroup;
	}

	public override void Refresh()
	{
		base.Refresh();

		PlayerCar current = CarManager.Instance.CurrentPlayerCar;
		if (current.Data.tier < raceGroup.Tier)
		{
			SetStars(1);
		}
		else
		{
			int targetTime = current.GetSimdQuarterTime();
			RaceData raceData = raceGroup.GetRace(ZoneRaceData.Rank.Pro);
			// Difficulty is judged from the race's tier and target time against the car's
			// simulated quarter time.
			RaceDifficulty relDiff = RaceManager.Instance.CalcRelativeDifficultyByTime(raceData.Tier, raceData.targetTime, targetTime);

			if (relDiff == RaceDifficulty.Impossible)
			{
				raceData = raceGroup.GetRace(ZoneRaceData.Rank.Amateur);
				relDiff = RaceManager.Instance.CalcRelativeDifficultyByTime(raceData.Tier, raceData.targetTime, targetTime);
				if (relDiff == RaceDifficulty.Impossible)
				{
					SetStars(1);
				}
				else
				{
					SetStars(2);
				}
			}
			else
			{
				SetStars(3);
			}
		}
	}

	void SetStars(int count)
	{
		// The stars are centered: three stars sit at -20, 0 and 20, and one star sits at 0. count
		// must not exceed stars.Length.
		float pos = -elemWidth * Mathf.Max(count - 1, 0) / 2;

		for (int i = 0; i < count; i++)
		{
			stars[i].SetActive(true);
			stars[i].transform.SetLocalPositionX(pos + i * elemWidth);
		}

		for (int i = count; i < stars.Length; i++)
			stars[i].SetActive(false);
	}
}
