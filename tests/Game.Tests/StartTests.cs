using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
	// The README's start, twice in one data folder: the loader runs to its end, the menu is requested,
	// and the second run finds the first run's saves (it reports a returning session).
	[Fact]
	public void StartProgramRunsTheLoaderToItsEndTwice()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
		string first = Start(folder), second = Start(folder);

		foreach (string output in new[] { first, second })
		{
			Assert.Contains("scene \"Menu\" loaded", output);
			Assert.Contains("the loader finished and is gone", output);
		}
		Assert.Contains("the player accepts the privacy policy", first);
		Assert.DoesNotContain("privacy policy", second);
		Assert.Contains("session_number=2", second);
	}

	static string Start(string folder)
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
		{
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		info.Environment["GAME_DATA_PATH"] = folder;
		using (Process process = Process.Start(info))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
			return output;
		}
	}
}
