using UnityEngine;
using Xunit;

public class RaceDriveTests
{
	static void TickUntil(Car car, System.Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++) car.Tick(0.0166f, i * 0.0166f);
		Assert.True(done());
	}

	// The race scene (boat models, HUD, audio prefabs) is art the project lacks, so this drives the player's
	// Car as RaceControl and RaceUI do: throttle, launch at the countdown's end, the shift button, the nitro button.
	[Fact]
	public void LaunchShiftsAndNitroAreGradedByTheGearRpmBands_EnteredAtCar()
	{
		GameStart.Ensure();
		var race = RaceManager.Instance.GetTierData(1).zoneRaceGroup.races[0];
		var carParams = new CarParams { id = "13", upgradeLevels = new UpgradeVals(1, 1, 1, 1, 1, 1, 1) };
		Race.SetNew(race, carParams);
		var car = new GameObject("player").AddComponent<Car>();
		car.isPlayer = true;
		car.Setup(carParams.Stats, null);
		car.SetupEngine(CarManager.Instance.GetCar("13").GetEngineProfile(1));
		var racer = new RaceControl.Racer { car = car };

		car.SetThrottle(true);
		TickUntil(car, () => car.CurrentPotentialShiftType == Car.ShiftType.Perfect);
		car.RaceStarted();
		Assert.Equal(1, car.GearNum);

		TickUntil(car, () => car.CurrentPotentialShiftType == Car.ShiftType.Perfect);
		car.ShiftUp();
		Assert.Equal(Car.ShiftType.Perfect, car.shiftToDisplay);
		TickUntil(car, () => !car.IsShifting);
		car.ShiftUp();
		Assert.Equal(Car.ShiftType.VeryEarly, car.shiftToDisplay);
		TickUntil(car, () => car.CurrentPotentialShiftType == Car.ShiftType.Late);
		car.ShiftUp();

		Assert.True(car.HasNitro);
		car.StartNitro();
		TickUntil(car, () => !car.NitroOn);
		Assert.True(car.NitroCurrentTime <= 0);

		var result = racer.GetRaceResult();
		Assert.True(result.perfectStart);
		Assert.Equal(1, result.perfectShifts);
		Assert.Equal(1, result.earlyShifts);
		Assert.Equal(1, result.lateShifts);
		Object.Destroy(car.gameObject);
		Race.current = null;
		Assert.Empty(Engine.Exceptions);
	}
}
