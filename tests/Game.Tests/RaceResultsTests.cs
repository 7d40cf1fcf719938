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
		if (CarManager.Instance.CurrentPlayerCar == null)
		{
			CarManager.Instance.BuyCar("1", true);
			CarManager.Instance.CurrentPlayerCar = CarManager.Instance.GetPlayerCar("1");
		}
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
}
