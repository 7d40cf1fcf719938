/// <summary>
/// A RaceData whose Variant is always Tutorial, which marks it as a tutorial race.
/// </summary>
public class TutorialRaceData : RaceData
{
	public override RaceVariant Variant
	{
		get
		{
			return RaceVariant.Tutorial;
		}
	}
}
