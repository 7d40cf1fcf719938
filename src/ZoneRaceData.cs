using System;

/// <summary>
/// Street race of one rank; each race picks one of several opponents at random.
/// </summary>
[Serializable]
public class ZoneRaceData : RaceData
{
	/// <summary>
	/// Numbers are indexes: of the group's races and of the rank chooser's items.
	/// </summary>
	public enum Rank
	{
		Rookie = 0,
		Amateur = 1,
		Pro = 2
	}

	public Opponent[] opponents = new Opponent[0];

	public ZoneRaceData() : base()
	{
	}

	public override RaceVariant Variant { get { return RaceVariant.Zone; } }

	/// <summary>
	/// The pick is kept in opponent, so that readers of the race's opponent find it.
	/// </summary>
	public override Opponent GetOpponent()
	{
		opponent = opponents.GetRandom();
		return opponent;
	}
}
