using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RaceSimulationTests
{
	readonly ITestOutputHelper o;
	public RaceSimulationTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Probe()
	{
		GameStart.Ensure();
		var p1 = new CarParams { id = "1" };
		var p13 = new CarParams { id = "13" };
		var p1u = new CarParams { id = "1", upgradeLevels = new UpgradeVals(5, 5, 5, 5, 5, 5, 5) };
		o.WriteLine(p1.GetSimTime() + " " + p13.GetSimTime() + " " + p1u.GetSimTime());
		var sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(p1, 0.5f);
		o.WriteLine(sim.SimulateCompletionTime(1f) + " half");
		o.WriteLine(sim.FindBestEngineMult(16000) + " mult16000");
		o.WriteLine(sim.FindBestEngineMult(5000) + " mult5000");
		foreach (var e in Engine.Exceptions) o.WriteLine(e.ToString());
	}
}
