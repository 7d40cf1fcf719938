using UnityEngine;
using Xunit;

public class RaceResultsTests
{
	static Race FinishedRace(RaceData data, CarParams car, int playerTime, int opponentTime)
	{
		Race.SetNew(data, car);
		Race.current.SetPlayerResult(new Race.Result { timeMillis = playerTime, perfectShifts = 2, perfectStart = true });
		Race.current.SetOpponentResult(new Race.Result { timeMillis = opponentTime });
		return Race.current;
	}

	// ResultsPane.ShowResults is scene-wired (boat viewer, reward displays): after MenuControl.StartFromRaceResults
	// the test makes the pane's own calls into the managers (Race.GetTotalReward, PlayerData.AddReward, ProfileData.RaceCompleted).
	[Fact]
	public void WonAndLostRacesPayCashAndXpAndKeepBestTime_EnteredAtResultsPaneBookkeeping()
	{
		GameStart.Ensure();
		// Car "1", which has no part group (a part group's win reward would replace the decal bonus).
		if (CarManager.Instance.GetPlayerCar("1") == null) CarManager.Instance.BuyCar("1", true);
		CarManager.Instance.CurrentPlayerCar = CarManager.Instance.GetPlayerCar("1");
		var car = CarManager.Instance.CurrentPlayerCar.GetParams();
		var data = RaceManager.Instance.GetTierData(1).zoneRaceGroup.races[0];
		var menuGo = new GameObject("Menu");
		menuGo.SetActive(false);
		var menu = menuGo.AddComponent<MenuControl>();
		int races = RaceManager.Instance.TotalRacesCompleted;
		int best = ProfileData.overallBestTime.BestQuarterTime;
		int time = best > 0 ? best - 1 : 14000;

		int cash = PlayerData.Cash, xp = PlayerData.Xp;
		var won = FinishedRace(data, car, time, time + 500);
		menu.StartFromRaceResults();
		Assert.Equal(races + 1, RaceManager.Instance.TotalRacesCompleted);
		PlayerData.AddReward(won.GetTotalReward(won.HasPlayerWon()), false);
		Assert.True(ProfileData.RaceCompleted(data.distance, time, data.Tier, CarManager.Instance.CurrentPlayerCarId));
		var decal = car.GetCarDecal();
		Assert.Equal(cash + data.winReward.Cash + 2 * data.idealShiftCashBonus + data.idealStartCashBonus + (decal == null ? 0 : decal.cashBonus), PlayerData.Cash);
		Assert.Equal(xp + data.winReward.Xp, PlayerData.Xp);

		cash = PlayerData.Cash; xp = PlayerData.Xp;
		var lost = FinishedRace(data, car, time + 900, time + 500);
		menu.StartFromRaceResults();
		PlayerData.AddReward(lost.GetTotalReward(lost.HasPlayerWon()), false);
		Assert.False(ProfileData.RaceCompleted(data.distance, time + 900, data.Tier, CarManager.Instance.CurrentPlayerCarId));
		Assert.Equal(cash + data.loseReward.Cash + 2 * data.idealShiftCashBonus + data.idealStartCashBonus, PlayerData.Cash);
		Assert.Equal(xp + data.loseReward.Xp, PlayerData.Xp);

		GameStart.Run(3f);
		Global.ForceReload(true);
		Assert.Equal(time, ProfileData.overallBestTime.BestQuarterTime);
		Assert.Equal(cash + data.loseReward.Cash + 2 * data.idealShiftCashBonus + data.idealStartCashBonus, PlayerData.Cash);
		Assert.Equal(races + 2, RaceManager.Instance.TotalRacesCompleted);
		Object.Destroy(menuGo);
		Race.current = null;
		Assert.Empty(Engine.Exceptions);
	}

	// After the results, MenuControl.AwardPendingLevels awards one level and shows the level popup; the popup's
	// collect button pays its premium and, on closing, has the next pending level awarded. The scene's part is the
	// menu camera with its blur script and the popup's texts.
	[Fact]
	public void PendingLevelsAreAwardedOneAtATimeAsEachLevelPopupIsCollected()
	{
		GameStart.Ensure();
		var cam = new GameObject("MenuCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraBlendScript>().mat = new Material(Shader.Find("blur"));
		var popup = new GameObject("PopupLevel").AddComponent<PopupLevel>();
		popup.oldLevelDisplay = Text("old"); popup.newLevelDisplay = Text("new"); popup.rewardDisplay = Text("reward");
		popup.gameObject.SetActive(false);
		var menuGo = new GameObject("Menu");
		menuGo.SetActive(false);
		var menu = menuGo.AddComponent<MenuControl>();
		menu.levelPopup = popup;
		menuGo.SetActive(true);
		try
		{
			int level = PlayerData.Level, premium = PlayerData.PremiumCurrency;
			PlayerData.AddExp(PlayerData.NextLevelXP() - PlayerData.Xp + GameData.instance.GetLevelData(level + 1).xpToNextLevel);
			menu.AwardPendingLevels();
			GameStart.Run(0.1f);
			Assert.Equal(level + 1, PlayerData.Level);
			Assert.True(popup.gameObject.activeSelf);
			// The awarded level is saved before its popup is collected, so a reload keeps it.
			PlayerData.Load();
			Assert.Equal(level + 1, PlayerData.Level);

			popup.Invoke("CollectRewardAction", 0f);
			GameStart.Run(0.1f);
			Assert.Equal(premium + GameData.instance.GetLevelData(level).reward, PlayerData.PremiumCurrency);
			Assert.Equal(level + 2, PlayerData.Level);
			Assert.True(popup.gameObject.activeSelf);

			popup.Invoke("CollectRewardAction", 0f);
			GameStart.Run(0.1f);
			Assert.Equal(level + 2, PlayerData.Level);
			Assert.False(popup.gameObject.activeSelf);
			Assert.False(PlayerData.IsLevelPending());
		}
		finally
		{
			Object.Destroy(cam); Object.Destroy(popup.gameObject); Object.Destroy(menuGo);
			GameStart.Run(0.1f);
		}
	}

	static SpritableTextMeshPro Text(string name)
	{
		var text = new GameObject(name).AddComponent<SpritableTextMeshPro>();
		text.tmPro = text.gameObject.AddComponent<TMPro.TextMeshPro>();
		return text;
	}
}
