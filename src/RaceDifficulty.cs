/// <summary>
/// Difficulty bands from easiest to hardest; the names go to analytics.
/// </summary>
public enum RaceDifficulty
{
	Easy,
	Challenging,
	Difficult,
	Impossible
}
