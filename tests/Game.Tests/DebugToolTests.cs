using System.Linq;
using UnityEngine;
using Xunit;

public class DebugToolTests
{
	// RaceControl.Start without a race from the menu first calls Race.SetDebug; the DebugPlayer/DebugOpponent overrides
	// come after it inside RaceControl, whose scene needs prefabs the project lacks (boat models, ambient audio, emblems).
	[Fact]
	public void RaceSceneWithoutAMenuRaceGetsTheDebugRace_EnteringAtRaceSetDebug()
	{
		GameStart.Ensure();
		Race before = Race.current;
		string currentCar = CarManager.Instance.CurrentPlayerCarId;
		// The developer's save holds a car: the debug race uses the current one, else the first owned.
		if (CarManager.Instance.GetPlayerCarCount() == 0) CarManager.Instance.BuyCar("11", true, 0, false);
		try
		{
			CarManager.Instance.CurrentPlayerCarId = null;
			Race.current = null;

			Race.SetDebug();

			var car = CarManager.Instance.CurrentPlayerCar;
			Assert.NotNull(car);
			Assert.True(Race.current.isDebug);
			Assert.Same(RaceManager.Instance.GetTierData(1).dailyRaceGroup.races[0], Race.current.raceData);
			Assert.Equal(car.carId, Race.current.playerCarParams.id);
		}
		finally
		{
			Race.current = before;
			CarManager.Instance.CurrentPlayerCarId = currentCar;
		}
	}

	[Fact]
	public void DebugEnablerTogglesTheDebugGuiOnlyWhenHeldTwoSeconds()
	{
		GameStart.Ensure();
		bool before = Global.debugGUIEnabled;
		var enabler = new GameObject("DebugEnabler").AddComponent<DebugEnabler>();
		try
		{
			enabler.OnTouchDown();
			GameStart.Run(1.5f);
			enabler.OnTouchUp();
			GameStart.Run(1f);
			Assert.Equal(before, Global.debugGUIEnabled);

			enabler.OnTouchDown();
			GameStart.Run(2.1f);
			enabler.OnTouchUp();
			Assert.Equal(!before, Global.debugGUIEnabled);
		}
		finally
		{
			Global.debugGUIEnabled = before;
			Object.Destroy(enabler.gameObject);
			Engine.RunFrames(1);
		}
	}

	// The race scene run without a menu race, holding a DebugPlayer and a DebugOpponent under RaceControl: the player races
	// the opponent's car "1" and the opponent the player's own car, swapped from the debug race RaceControl sets up.
	[Fact]
	public void DebugPlayerAndDebugOpponentInTheRaceSceneReplaceTheDebugRacesCars()
	{
		GameStart.Ensure();
		Race before = Race.current;
		string currentCar = CarManager.Instance.CurrentPlayerCarId;
		float timeScale = Time.timeScale;
		var step = TutorialManager.Instance.Step;
		var own = CarManager.Instance.GetPlayerCars().FirstOrDefault(c => c.carId != "1");
		if (own == null) CarManager.Instance.BuyCar("11", true, 0, false);
		string ownId = own == null ? "11" : own.carId;
		RaceControl rc = null;
		DebugPlayer debugPlayer = null;
		try
		{
			TutorialManager.Instance.DebugSetStep(TutorialStep.TutorialFinished);
			CarManager.Instance.CurrentPlayerCarId = ownId;
			Race.SetDebug();	// only for the builder's prefabs: the scene then starts with no race
			Engine.SceneBuilders["Game_ChinaTown"] = () =>
			{
				RaceDriveTests.BuildRaceScene();
				Race.current = null;
				rc = Object.FindObjectOfType<RaceControl>();
				// The debug race is a daily race: the hidden pause window.
				var pause = rc.ui.pauseWindow = new GameObject("pause").AddComponent<RacePauseWindow>();
				pause.quitButton = pause.restartButton = pause.resumeButton = new GameObject("button").transform;
				pause.gameObject.SetActive(false);
				var color = CarManager.Instance.GetColor(0);
				debugPlayer = new GameObject("DebugPlayer").AddComponent<DebugPlayer>();
				debugPlayer.transform.parent = rc.transform;
				debugPlayer.use = true;
				debugPlayer.carParams = new CarParams { id = "1", upgradeLevels = new UpgradeVals(1, 1, 1, 1, 1, 1, 1) };
				debugPlayer.colorOverride = color;
				var debugOpponent = new GameObject("DebugOpponent").AddComponent<DebugOpponent>();
				debugOpponent.transform.parent = rc.transform;
				debugOpponent.use = true;
				debugOpponent.opponent = new Opponent { name = "Debug", carParams = new CarParams { id = ownId }, currentDecal = "1" };
				debugOpponent.colorOverride = color;
			};
			Engine.LoadScene("Game_ChinaTown");
			Engine.RunFrames(1);

			Assert.Empty(Engine.Exceptions);
			Assert.True(Race.current.isDebug);
			Assert.Equal("1", Race.current.opponent.carParams.id);
			Assert.Equal(ownId, Race.current.playerCarParams.id);
			Assert.Equal("1", rc.player.carId);
			Assert.Equal(debugPlayer.carParams.Stats, rc.player.stats);
			var opponentModel = Object.FindObjectsOfType<VesselModel>().Single(m => m.parent == rc.opponent.car);
			Assert.Equal(CarManager.Instance.GetCar(ownId).modelId + "(Clone)", opponentModel.name);
		}
		finally
		{
			if (rc) Object.Destroy(rc.endCamController.gameObject);
			Engine.SceneBuilders.Remove("Game_ChinaTown");
			Application.LoadLevel("Menu");
			Engine.RunFrames(1);
			RaceDriveTests.RemoveSuppliedPrefabs();
			Race.current = before;
			CarManager.Instance.CurrentPlayerCarId = currentCar;
			TutorialManager.Instance.DebugSetStep(step);
			Time.timeScale = timeScale;
		}
	}
}
