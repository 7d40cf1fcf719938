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
}
