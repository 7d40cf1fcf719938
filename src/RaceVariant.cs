/// <summary>
/// Kind of race. Progressable names the ranking (influence) races, the ones the results screen
/// reports and ranks as progressable, so it shares Influence's value.
/// </summary>
public enum RaceVariant
{
	Tutorial,
	Zone,
	Influence,
	Boss,
	Daily,
	Modified,
	Limited,
	Master,
	Brand,
	Progressable = Influence
}
