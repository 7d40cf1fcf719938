/*
 * A progressable group of limited races with its own default name and description ids; its map
 * picture comes from the base unchanged.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class LimitedRaceGroup : ProgressableRaceGroup<LimitedRaceData>
{
    public LimitedRaceGroup() : base() { }

    public override string MapPicId
    {
        get
        {
            return base.MapPicId;
        }
    }

    public override string DefaultNameId
    {
        get
        {
            return "map_label_limited";
        }
    }

    public override string DefaultDescriptionId
    {
        get
        {
            return "map_desc_limited";
        }
    }
}
