/*
 * Groups modified races; Setup gives these ids to races lacking their own, and the map shows the
 * name.
 */
using System;

[Serializable]
public class ModifiedRaceGroup : ProgressableRaceGroup<ModifiedRaceData>
{
	public ModifiedRaceGroup() : base()
	{
	}

	public override string DefaultNameId
	{
		get { return "map_label_modified"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_modified"; }
	}
}
