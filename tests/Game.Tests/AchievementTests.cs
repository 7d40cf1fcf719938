using UnityEngine;
using Xunit;

public class AchievementTests
{
	static long SavedScore(string leaderboardId)
	{
		string[] data = PlayerPrefs.GetString("SavedReportScoreData").Split('|');
		int i = System.Array.IndexOf(data, leaderboardId);
		return i < 0 ? -1 : long.Parse(data[i + 1]);
	}

	// Car.ShiftUp reports each perfect start to the manager; the race scene is not needed for that.
	[Fact]
	public void ThirdPerfectStartInARowUnlocks_OfflineTheScoreIsKeptForLater_EnteringAtAchievementManager()
	{
		GameStart.Ensure();
		string before = TutorialTests.FreshSave();
		try
		{
			var manager = AchievementManager.Instance;
			string board = "LEADERBOARD_ID_ALL_PERFECT_STARTS";
			long kept = SavedScore(board);
			manager.ResetStartStreak();
			manager.AddIdealStart();
			manager.AddIdealStart();
			manager.ResetStartStreak();
			manager.AddIdealStart();
			manager.AddIdealStart();
			Assert.False(manager.achievements["2"].unlocked);
			manager.AddIdealStart();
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
