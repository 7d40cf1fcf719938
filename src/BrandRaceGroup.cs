/*
 * A progressable group of brand races with its own default name and description ids; the map
 * picture comes from the base class unchanged.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class BrandRaceGroup : ProgressableRaceGroup<BrandRaceData>
{
    public BrandRaceGroup() : base()
    {
    }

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
            return "map_label_brand";
        }
    }

    public override string DefaultDescriptionId
    {
        get
        {
            return "map_desc_brand";
        }
    }
}
