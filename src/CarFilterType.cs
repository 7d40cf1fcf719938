/// <summary>
/// How the dealer filters the cars it lists.
/// </summary>
public enum CarFilterType
{
	Tier,
	Car,
	Manufacturer
}
