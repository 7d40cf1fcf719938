/// <summary>
/// Holds the state of one drag race: the race data, the car parameters the player drives, an
/// optional opponent, both results and several flags. A new race is built through one of the static
/// setters, which replaces `Race.current`. Outside code records results through `SetPlayerResult`
/// and `SetOpponentResult`. `HasPlayerWon` and the reward getters then read those results. The
/// total payout is the base win or lose reward, plus cash per perfect shift, plus cash for a
/// perfect start, plus an optional decal or part-group reward.
/// </summary>
public class Race {
	// Members
	public static Race current;
	public RaceData raceData;
	public CarParams playerCarParams;
	public Opponent opponent;

	public RaceState state;
	public Result playerResult;
	public Result opponentResult;

	public bool isDebug;
	public bool forfeited;
	public bool quitToShop;

	public bool isPlayerBoosted;

	/// <summary>
	/// `SetNewDailyRace` sets this to the opponent's rating.
	/// </summary>
	public int playerRatingOverride = -1; // -1 means no override

	// Properties
	public bool UsePlayerCar { get { 
		// True for every variant except Daily and Tutorial.
		return raceData.Variant != RaceVariant.Daily && raceData.Variant != RaceVariant.Tutorial;
    } }
    public RaceVariant RaceVariant { get {
			return raceData.Variant;
		} }

	// Methods
	public Race(RaceData raceData, CarParams playerCarParams) {
		this.raceData = raceData;
		this.playerCarParams = playerCarParams;

		// The opponent can be null. `HasPlayerWon` treats a race with no opponent as a win unless
		// it was forfeited.
		opponent = raceData.GetOpponent();
		if (opponent != null) {
			opponent.RefreshColor();
			opponent.RefreshName();
			opponent.RefreshDecal();
		}
	}
	
	public static void SetNew(RaceData raceData, CarParams carParams) {
		current = new Race(raceData, carParams);
	}

	public static void SetNewDailyRace(RaceData raceData) {
		var drd = raceData as DailyRaceData;
		// In a daily race the player drives the opponent's car parameters.
		current = new Race(raceData, drd.opponent.carParams);
		current.playerRatingOverride = raceData.opponent.rating;
	}
	
	public static void SetRestart() {
		Race r = current;
		// The race is rebuilt from the same data and car, so results, state and every flag return
		// to their defaults, including `playerRatingOverride`, which goes back to -1.
		SetNew(r.raceData, r.playerCarParams);
	}
	
	public void SetState(RaceState state) {
		this.state = state;
	}
	
	public void SetPlayerResult(Result result) {
		playerResult = result;
	}
	
	public void SetOpponentResult(Result result) {
		opponentResult = result;
	}
	
	public bool HasPlayerWon() { 
		// A tie counts as a loss, because the player's time must be strictly lower. For example,
		// 10000 against 11000 is a win. If there is an opponent but no player result, the player
		// has not won.
		return !forfeited && (opponent == null || (playerResult != null && playerResult.timeMillis < opponentResult.timeMillis));
	}
	
	public RaceDifficulty GetRaceDifficulty() { 
		return RaceManager.Instance.CalcRelativeDifficultyByTime(raceData.Tier, raceData.targetTime, playerCarParams.GetSimTime(false, isPlayerBoosted));
	}
	
	public int GetTimeDifference() {
		// A positive value means the player was slower. For example, 11000 − 10000 gives 1000.
		// Both results must be set.
		return playerResult.timeMillis - opponentResult.timeMillis;
	}
	
	
	public Reward GetBaseReward() {
		return HasPlayerWon() ? raceData.winReward : raceData.loseReward;
	}
	
	public Reward GetIdealShiftReward() {
		if(playerResult == null)
			return new Reward();
		// For example, 3 perfect shifts with a bonus of 50 give 150 in the first Reward component.
		return new Reward(playerResult.perfectShifts * raceData.idealShiftCashBonus, 0, 0);
	}
	
	public Reward GetIdealStartReward() {
		if(playerResult == null)
			return new Reward();
		return new Reward(playerResult.perfectStart ? raceData.idealStartCashBonus : 0, 0, 0);
	}
	
	public Reward GetDecalReward() {
		var decalData = playerCarParams.GetCarDecal();
		var partGroup = playerCarParams.GetCarPartGroup();
		// If the car has a part group, that group's `winReward` replaces the decal bonus entirely.
		// Without a part group, the decal's `cashBonus` is used, or 0 when there is no decal.
		return partGroup == null ? new Reward(decalData == null ? 0 : decalData.cashBonus, 0, 0) : partGroup.winReward;
	}
	
	public Reward GetTotalReward(bool awardDecals) {
		return GetBaseReward() + GetIdealShiftReward() + GetIdealStartReward() + (awardDecals ? GetDecalReward() : new Reward());
	}
	
	// Debug methods
	public static void SetDebug() {
		var cid = CarManager.Instance.CurrentPlayerCarId;
		
		if(string.IsNullOrEmpty(cid)) {
			CarManager.Instance.DebugSetPlayerCar();
			cid = CarManager.Instance.CurrentPlayerCarId;
		}
		
		// Uses the first daily race of tier 1, but with the player's own car rather than the
		// opponent's.
		current = new Race(RaceManager.Instance.GetTierData(1).dailyRaceGroup.races[0],
		                   CarManager.Instance.CurrentPlayerCar.GetParams());
		current.isDebug = true;
	}

	public static void SetDebugWithWinResult() {
		var cid = CarManager.Instance.CurrentPlayerCarId;

		if(string.IsNullOrEmpty(cid)) {
			CarManager.Instance.DebugSetPlayerCar();
			cid = CarManager.Instance.CurrentPlayerCarId;
		}
		
		current = new Race(RaceManager.Instance.GetTierData(1).zoneRaceGroup.GetRace(ZoneRaceData.Rank.Rookie),
		                   CarManager.Instance.CurrentPlayerCar.GetParams());
		current.isDebug = true;

		// Player 10000 against opponent 11000 makes `HasPlayerWon` true. `SetDebugWithLoseResult`
		// swaps the two times so that it returns false.
		var plResult = new Result(){
			timeMillis = 10000,
			perfectShifts = 1,
			perfectStart = true,
			finishSpeed = 99.0f,
			timeTo60Millis = 06606,
			timeTo100Millis = 09909
		};
		current.playerResult = plResult;

		var opResult = new Result(){
			timeMillis = 11000,
			perfectShifts = 1,
			perfectStart = true,
			finishSpeed = 99.0f,
			timeTo60Millis = 06606,
			timeTo100Millis = 09909
		};
		current.opponentResult = opResult;
	}	

	public static void SetDebugWithLoseResult() {
		var cid = CarManager.Instance.CurrentPlayerCarId;
		
		if(string.IsNullOrEmpty(cid)) {
			CarManager.Instance.DebugSetPlayerCar();
			cid = CarManager.Instance.CurrentPlayerCarId;
		}
		
		current = new Race(RaceManager.Instance.GetTierData(1).zoneRaceGroup.GetRace(ZoneRaceData.Rank.Rookie),
		                   CarManager.Instance.CurrentPlayerCar.GetParams());
		current.isDebug = true;
		
		var plResult = new Result(){
			timeMillis = 11000,
			perfectShifts = 1,
			perfectStart = true,
			finishSpeed = 99.0f,
			timeTo60Millis = 06606,
			timeTo100Millis = 09909
		};
		current.playerResult = plResult;
		
		var opResult = new Result(){
			timeMillis = 10000,
			perfectShifts = 1,
			perfectStart = true,
			finishSpeed = 99.0f,
			timeTo60Millis = 06606,
			timeTo100Millis = 09909
		};
		current.opponentResult = opResult;
	}

	// Overrides
	public override string ToString () {
		return string.Format ("[Race:\nraceData={0},\nplayerCarParams={1},\nplayerRatingOverride={2},\nopponent={3},\nstate={4},\nplayerResult={5},\nopponentResult={6},\nisDebug={7},\nforfeited={8},\nUsePlayerCar={9},\nRaceVariant={10}]", raceData, playerCarParams, playerRatingOverride, opponent, state, playerResult, opponentResult, isDebug, forfeited, UsePlayerCar, RaceVariant);
	}
	
	/// <summary>
	/// All times are in milliseconds. The times to 60 and to 100 can be null.
	/// </summary>
	public class Result {
		public int timeMillis;
		public int perfectShifts;
		public int goodShifts;
		public bool perfectStart;
		public int earlyShifts;
		public int lateShifts;
		public float finishSpeed;
		public int? timeTo60Millis;
		public int? timeTo100Millis;
	}
}
