using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game once for the whole test run, as the start program does: the Loader scene run to its end,
/// with GAME_DATA_PATH on a fresh folder. The game keeps static singletons, so later tests go on from there;
/// each test starts with no script exception logged.
/// </summary>
public static class GameStart
{
	static bool started;

	public static void Ensure()
	{
		Engine.Exceptions.Clear();
		if (started) return;
		started = true;
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
		Assert.True(Program.Run(120f), "the loader did not finish");
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Runs frames for the given seconds of game time.</summary>
	public static void Run(float seconds)
	{
		Engine.RunSeconds(seconds);
	}
}
