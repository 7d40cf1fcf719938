/// <summary>
/// Stage of a race.
/// </summary>
public enum RaceState
{
	NotStarted,
	Started,
	Finished
}
