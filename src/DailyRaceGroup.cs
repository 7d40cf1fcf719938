/*
 * A daily race group placed at map position (-200, -50). Its current race, step, step count and
 * results all come from DailyManager.Instance, so the group holds no progress of its own.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DailyRaceGroup : RaceGroup<DailyRaceData>
{
    public DailyRaceGroup()
        : base()
    {
        this.mapPosition = new Vector2(-200f, -50f);
    }

    public override DailyRaceData GetCurrentRace()
    {
        return DailyManager.Instance.GetCurrentRace();
    }

    [XmlIgnore]
    public int CurrentStep
    {
        get
        {
            return DailyManager.Instance.CurrentRaceIndex;
        }
    }

    public int MaxStep
    {
        get
        {
            return DailyManager.Instance.GetMaxStep();
        }
    }

    /// <summary>
    /// Raceable only when both the base group rules and DailyManager allow it.
    /// </summary>
    public override bool CanRace()
    {
        return base.CanRace() && DailyManager.Instance.CanRace();
    }

    public void RaceFinished(bool won)
    {
        DailyManager.Instance.RaceFinished(won);
    }

    public override string DefaultNameId
    {
        get
        {
            return "map_label_daily";
        }
    }

    public override string DefaultDescriptionId
    {
        get
        {
            return "map_desc_daily";
        }
    }
}
