/*
 * Race map item with an extra position label. For influence race groups the label shows a position
 * counted back from the last step, and graying out also halves that label's alpha.
 */
using UnityEngine;

public class RankingRaceMapItem : RaceMapItem 
{
	const string PrefabPath = "Prefabs/MapItems/RankingRaceMapItem";

	public SpritableTextMeshPro positionDisplay;

	public static new RankingRaceMapItem Create()
	{
		return CreationHelper.Spawn<RankingRaceMapItem>(PrefabPath, Vector3.zero);
	}

	public override void Setup<T>(RaceGroup<T> raceGroup) 
	{
		base.Setup<T>(raceGroup);

		if (raceGroup is InfluenceRaceGroup)
		{
			InfluenceRaceGroup influenceRace = raceGroup as InfluenceRaceGroup;
			// The value is MaxStep - CurrentStep + 1. With MaxStep 10, CurrentStep 10 passes 1 and
			// CurrentStep 1 passes 10.
			positionDisplay.SetText(FormatHelper.IntToOrdinal(influenceRace.MaxStep - influenceRace.CurrentStep + 1));
		}
	}

    public override void SetGrayedOut(bool grayedOut)
    {
        base.SetGrayedOut(grayedOut);
        if (grayedOut)
        {
            positionDisplay.tmPro.color = new Color(positionDisplay.tmPro.color.r, positionDisplay.tmPro.color.g, positionDisplay.tmPro.color.b, 0.5f);
        }
    }
}
