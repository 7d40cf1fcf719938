/*
 * Launches the player car seven times, perfect or not, and checks that achievement "2" unlocks
 * only with the third perfect launch in a row and that the stored leaderboard score follows the
 * perfect-start count; after a forced reload the unlock and a streak of 3 must still hold. The
 * earlier save is restored in finally.
 */
using UnityEngine;
using Xunit;

public class AchievementTests
{
	static long SavedScore(string leaderboardId)
	{
		// The stored string holds id|score pairs, so for "A|5|B|7" and id "B" the score is 7, and
		// an absent id gives -1.
		string[] data = PlayerPrefs.GetString("SavedReportScoreData").Split('|');
		int i = System.Array.IndexOf(data, leaderboardId);
		return i < 0 ? -1 : long.Parse(data[i + 1]);
	}

	// The player's launch, graded by Car.ShiftUp from the rev needle (idle or in the perfect band); the race scene
	// is not needed for that.
	static void Launch(bool perfect)
	{
		var car = new GameObject("player").AddComponent<Car>();
		car.isPlayer = true;
		car.Setup(new CarParams { id = "13", upgradeLevels = new UpgradeVals(1, 1, 1, 1, 1, 1, 1) }.Stats, string.Empty);
		car.SetupEngine(CarManager.Instance.GetCar("13").GetEngineProfile(1));
		if (perfect) car.DebugSetPerfectStartRPM();
		car.RaceStarted();
		Object.Destroy(car.gameObject);
	}

	[Fact]
	public void ThirdPerfectStartInARowUnlocks_AnotherStartBreaksTheRun_OfflineTheScoreIsKeptForLater()
	{
		GameStart.Ensure();
		string before = TutorialTests.FreshSave();
		try
		{
			var manager = AchievementManager.Instance;
			string board = "LEADERBOARD_ID_ALL_PERFECT_STARTS";
			long kept = SavedScore(board);
			Launch(false);
			Launch(true);
			Launch(true);
			Launch(false);
			Launch(true);
			Launch(true);
			// The fourth launch broke the run, so the two perfect launches since then leave the
			// streak at 2.
			Assert.False(manager.achievements["2"].unlocked);
			Launch(true);
			Assert.True(manager.achievements["2"].unlocked);
			Assert.False(manager.achievements["2"].reportedToServices);
			kept = System.Math.Max(kept, manager.idealStarts);
			Assert.Equal(kept, SavedScore(board));

			GameStart.Run(3f);
			Global.ForceReload(true);
			manager = AchievementManager.Instance;
			Assert.True(manager.achievements["2"].unlocked);
			Assert.False(manager.achievements["4"].unlocked);
			Assert.Equal(3, manager.idealStartStreak);
			Assert.Equal(kept, SavedScore(board));
		}
		finally
		{
			TutorialTests.Restore(before);
		}
	}
}
