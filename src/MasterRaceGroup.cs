/*
 * A serializable progressable group of MasterRaceData with fixed default name and description ids.
 */
using System;

[Serializable]
public class MasterRaceGroup : ProgressableRaceGroup<MasterRaceData>
{
	public MasterRaceGroup() : base()
	{
	}

	public override string DefaultNameId
	{
		get { return "map_label_master"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_master"; }
	}
}
