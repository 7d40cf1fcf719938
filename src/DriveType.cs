/// <summary>
/// Car drive layout, saved by name in gamedata.
/// </summary>
public enum DriveType
{
	RWD,
	FWD,
	AWD
}
