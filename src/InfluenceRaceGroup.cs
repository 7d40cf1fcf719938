/*
 * Progressable influence races at map position (200, -50). Once CurrentStep reaches MaxStep, the
 * map picture id gets an "_end" suffix.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class InfluenceRaceGroup : ProgressableRaceGroup<InfluenceRaceData>
{
    public InfluenceRaceGroup()
        : base()
    {
        this.mapPosition = new Vector2(200f, -50f);
    }

    public override string MapPicId
    {
        get
        {
            if (CurrentStep == MaxStep)
            {
                return base.MapPicId + "_end";
            }
            else
            {
                return base.MapPicId;
            }
        }
    }

    public override string DefaultNameId
    {
        get
        {
            return "map_label_influence";
        }
    }

    public override string DefaultDescriptionId
    {
        get
        {
            return "map_desc_influence";
        }
    }
}
