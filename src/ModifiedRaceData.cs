using System;

/// <summary>
/// Progressable race for cars of an allowed tier whose rating does not exceed maxRating.
/// </summary>
[Serializable]
public class ModifiedRaceData : ProgressableRaceData
{
	public int maxRating;

	public ModifiedRaceData() : base()
	{
	}

	public override RaceVariant Variant { get { return RaceVariant.Modified; } }

	public override bool IsCarValid(CarParams carParams)
	{
		return base.IsCarValid(carParams) && carParams.Rating <= maxRating;
	}
}
