using System.Collections.Generic;
using System.Text;
using Prime31;
using UnityEngine;
using Xunit;

public class SaveTests
{
	// Cash earned is written by SaveManager's delayed save; Global.ForceReload(true) (the game's
	// reload) brings back the saved state and drops what was not saved yet.
	[Fact]
	public void ReloadBringsBackTheSavedState()
	{
		GameStart.Ensure();
		int cash = PlayerData.Cash;
		PlayerData.AddCash(777);
		GameStart.Run(3f); // the 2 s delayed save
		PlayerData.AddCash(5);
		DistributedPrefs.Init(); // re-read the device copy, as on a restart
		Global.ForceReload(true);
		Assert.Equal(cash + 777, PlayerData.Cash);
	}

	// GPGManager.loadSnapshotSucceededEvent's handler (GameServices.LoadSnapshotSuccess) with a cloud
	// save that differs, as at a start: the conflict is kept for the player and the local state stays
	// until the player takes the cloud save (MainPane.OverwriteCurrentSave's calls).
	[Fact]
	public void ConflictingSnapshotIsOfferedAndTakenOnYes()
	{
		GameStart.Ensure();
		int cash = PlayerData.Cash;
		PlayerData.AddCash(100);
		GameStart.Run(3f);
		var cloud = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(DistributedPrefs.GetString("Main", null));
		PlayerData.AddCash(900);
		GameStart.Run(3f);
		cloud["totalraces"] = "3";
		try
		{
			GameServices.firstSnapshotProcessed = false;
			GameServices.LoadSnapshotSuccess(new GPGSnapshot { snapshotData = Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(cloud)) });
			Assert.True(DistributedPrefs.SaveConflictExists());
			Assert.Equal(cash + 1000, PlayerData.Cash);

			SaveManager.Instance.ForceLoadFromString(DistributedPrefs.pendingSave);
			DistributedPrefs.ClearSaveConflict();
			Global.ForceReload(false);
			Assert.Equal(cash + 100, PlayerData.Cash);
		}
		finally
		{
			GameServices.firstSnapshotProcessed = true;
			DistributedPrefs.ClearSaveConflict();
		}
	}
}
