/// <summary>
/// Leaderboards that GameServices maps to the service ids.
/// </summary>
public enum LeaderboardID
{
	ExampleLeaderboard,
	AllPerfectStarts,
	AllPerfectShifts,
	TotalDistance,
	TotalCashEarned,
	CollectedCars,
	/// <summary>
	/// Best times come per tier, 1 to 5, and per distance, and tier N's quarter mile always
	/// directly precedes its half mile.
	/// </summary>
	Tier_1_BestTimeQuarterMile,
	Tier_1_BestTimeHalfMile,
	Tier_2_BestTimeQuarterMile,
	Tier_2_BestTimeHalfMile,
	Tier_3_BestTimeQuarterMile,
	Tier_3_BestTimeHalfMile,
	Tier_4_BestTimeQuarterMile,
	Tier_4_BestTimeHalfMile,
	Tier_5_BestTimeQuarterMile,
	Tier_5_BestTimeHalfMile,
	PersonalBestTimeQuarterMile,
	PersonalBestTimeHalfMile,
	empty_id
}
