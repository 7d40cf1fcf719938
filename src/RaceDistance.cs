/// <summary>
/// Race length, saved by name in gamedata; Quarter is the default.
/// </summary>
public enum RaceDistance
{
	Quarter,
	Half
}
