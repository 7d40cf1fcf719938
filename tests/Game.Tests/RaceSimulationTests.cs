using UnityEngine;
using Xunit;

public class RaceSimulationTests
{
	static int Simulate(CarParams car, float distance, float engineMult)
	{
		var sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(car, distance);
		int time = sim.SimulateCompletionTime(engineMult);
		Object.Destroy(sim.gameObject);
		return time;
	}

	[Fact]
	public void SimulatedTimesRankCarsAndRateTheRaceDifficulty()
	{
		GameStart.Ensure();
		var stock = new CarParams { id = "1" };
		var stronger = new CarParams { id = "13" };
		var upgraded = new CarParams { id = "1", upgradeLevels = new UpgradeVals(5, 5, 5, 5, 5, 5, 5) };

		int quarter = Simulate(stock, 0.25f, 1f);
		Assert.InRange(quarter, 10000, 20000);
		Assert.True(Simulate(stock, 0.5f, 1f) > quarter);
		Assert.True(Simulate(stronger, 0.25f, 1f) < quarter);
		Assert.True(Simulate(upgraded, 0.25f, 1f) < quarter);

		// The least engine share that beats a target: below 1 for a target the car beats, the 2.0 cap for one it never can.
		var sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(stock, 0.25f);
		float mult = sim.FindBestEngineMult(quarter + 500);
		Assert.InRange(mult, 0.11f, 0.99f);
		Assert.True(sim.SimulateCompletionTime(mult) < quarter + 500);
		Assert.Equal(2f, sim.FindBestEngineMult(5000));
		Object.Destroy(sim.gameObject);

		// The difficulty shown for the half-mile tier-1 rival race: its target is on the quarter-mile scale of the player's simulated time.
		var raceData = RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[4];
		Assert.Equal(RaceDistance.Half, raceData.distance);
		Assert.Equal(RaceDifficulty.Impossible, new Race(raceData, stock).GetRaceDifficulty());
		Assert.Equal(RaceDifficulty.Easy, new Race(raceData, upgraded).GetRaceDifficulty());
		Assert.Empty(Engine.Exceptions);
	}
}
