using System.Linq;
using UnityEngine;
using Xunit;

public class DebugToolTests
{
	static T Add<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static Car MakeCar(GameObject root, string name)
	{
		var car = Add<Car>(root, name);
		car.jetSki = new GameObject("jetSki");
		car.boat = new GameObject("boat");
		car.carAudio = Add<CarAudio>(car.gameObject, "audio");
		car.jetSkiParticles = Add<StartParticleSequence>(car.gameObject, "jetSkiParticles");
		return car;
	}

	// The race scene's part for the fields RaceControl.Awake/Start touch in a daily race (the debug race is one),
	// with the DebugPlayer and DebugOpponent children; started with the race that Race.current holds.
	static RaceControl StartRaceScene(DebugPlayer debugPlayer, DebugOpponent debugOpponent, GameObject root)
	{
		foreach (var id in new[] { "1", "13" })
		{
			var m = new GameObject("Car_" + id).AddComponent<VesselModel>();
			m.bodyElements = new GameObject[0]; m.flares = new Renderer[0]; m.nitroEffectSlots = new GameObject[0]; m.colorableRenderers = new Renderer[0];
			m.bodyGroup = new GameObject("BodyGroup").transform; m.bodyGroup.parent = m.transform;
			Resources.TestPrefabs["Prefabs/" + CarManager.Instance.GetCar(id).modelId] = m.gameObject;
		}
		var rc = root.AddComponent<RaceControl>();
		debugPlayer.transform.parent = root.transform;
		debugOpponent.transform.parent = root.transform;
		var uiGo = new GameObject("RaceUI");
		uiGo.transform.parent = root.transform;
		uiGo.SetActive(false);
		var ui = rc.ui = uiGo.AddComponent<RaceUI>();
		ui.control = rc;
		ui.input = Add<MTouchSCamController>(uiGo, "input");
		ui.nitroButton = Add<NitroButton>(uiGo, "nitro");
		ui.nitroButton.underlay = Add<SpriteRenderer>(uiGo, "underlay");
		ui.throttle = Add<RaceUIBoolButton>(uiGo, "throttle");
		ui.gearUp = Add<ShiftButton>(uiGo, "shift");
		ui.clock = Add<RaceClock>(uiGo, "clock");
		ui.clock.gearDisplay = Add<SpritableTextMeshPro>(uiGo, "gear");
		ui.clock.gearDisplay.tmPro = Add<TMPro.TextMeshPro>(uiGo, "gearText");
		ui.clock.shiftBar = Add<CircularColoredBar>(uiGo, "shiftBar");
		ui.clock.shiftBar.pic = Add<MeshRenderer>(uiGo, "bar");
		ui.clock.perfectPointPivot = new GameObject("pivot").transform;
		ui.timeDisplay = Add<SpritableTextMeshPro>(uiGo, "time");
		ui.timeDisplay.tmPro = Add<TMPro.TextMeshPro>(uiGo, "timeText");
		ui.skipIntroCollider = new GameObject("skip");
		rc.quarterVariant = new RaceControl.TrackVariant { worldCoordStart = 0, worldCoordEnd = 400, distance = 0.25f };
		rc.halfVariant = new RaceControl.TrackVariant { worldCoordStart = 0, worldCoordEnd = 800, distance = 0.5f };
		rc.player = new RaceControl.Racer { car = MakeCar(root, "player") };
		rc.opponent = new RaceControl.Racer { car = MakeCar(root, "opponent") };
		rc.waterMaterial = Add<MeshRenderer>(root, "water").gameObject;
		rc.endCamController = Add<EndCameraController>(root, "endcam");
		root.SetActive(true);
		GameStart.Run(0.1f);
		return rc;
	}

	// The boat model RaceControl gave the opponent's car.
	static string OpponentModel(RaceControl rc)
	{
		return Object.FindObjectsOfType<VesselModel>().Single(m => m.parent == rc.opponent.car).name;
	}

	[Fact]
	public void RaceSceneStartedWithoutAMenuRaceRunsADebugRaceWithTheDebugPlayerAndOpponent()
	{
		GameStart.Ensure();
		Race before = Race.current;
		string currentCar = CarManager.Instance.CurrentPlayerCarId;
		// The developer's save holds a car: Race.SetDebug races the current one, else the first owned.
		if (CarManager.Instance.GetPlayerCarCount() == 0) CarManager.Instance.BuyCar("11", true, 0, false);
		CarManager.Instance.CurrentPlayerCarId = null;
		float timeScale = Time.timeScale;
		int errors = Engine.Exceptions.Count;
		var roots = new[] { new GameObject("DebugRace"), new GameObject("MenuRace") };
		try
		{
			foreach (var root in roots) root.SetActive(false);
			var debugPlayer = new GameObject("DebugPlayer").AddComponent<DebugPlayer>();
			debugPlayer.use = true;
			debugPlayer.carParams = new CarParams { id = "13" };
			var debugOpponent = new GameObject("DebugOpponent").AddComponent<DebugOpponent>();
			debugOpponent.use = true;
			// As the inspector holds it: serialized strings are empty, not null.
			debugOpponent.opponent = new Opponent { name = "Debug", carParams = new CarParams { id = "13" }, currentDecal = "" };

			// Started directly (Race.current empty): Race.SetDebug makes the tier 1 first daily race, and both overrides apply.
			Race.current = null;
			var rc = StartRaceScene(debugPlayer, debugOpponent, roots[0]);
			var daily = RaceManager.Instance.GetTierData(1).dailyRaceGroup.races[0];
			Assert.True(Race.current != null, string.Join("\n", Engine.Exceptions.Skip(errors)));
			Assert.True(Race.current.isDebug);
			Assert.Same(daily, Race.current.raceData);
			Assert.False(string.IsNullOrEmpty(CarManager.Instance.CurrentPlayerCarId));
			Assert.Equal("13", rc.player.carId);
			Assert.True(errors == Engine.Exceptions.Count, string.Join("\n", Engine.Exceptions.Skip(errors)));
			Assert.StartsWith("Car_13", OpponentModel(rc));
			Object.Destroy(roots[0]);
			GameStart.Run(0.1f);

			// A race from the menu: the debug player is ignored; the debug opponent only with forceUse.
			var menuCar = new CarParams { id = "1" };
			Race.SetNew(daily, menuCar);
			debugOpponent.forceUse = true;
			rc = StartRaceScene(Object.Instantiate(debugPlayer), Object.Instantiate(debugOpponent), roots[1]);
			Assert.Equal("1", rc.player.carId);
			Assert.StartsWith("Car_13", OpponentModel(rc));
			Assert.True(errors == Engine.Exceptions.Count, string.Join("\n", Engine.Exceptions.Skip(errors)));
		}
		finally
		{
			Race.current = before;
			CarManager.Instance.CurrentPlayerCarId = currentCar;
			Time.timeScale = timeScale;
			foreach (var root in roots) if (root) Object.Destroy(root);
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
		}
	}

	[Fact]
	public void BootLeavesTheDataViewerOnThePersistentAnchor()
	{
		GameStart.Ensure();
		Assert.Contains(PersistentAnchor.Get().GetComponentsInChildren<GameDataViewer>(), v => v.data == GameData.instance);
		Assert.NotEmpty(PersistentAnchor.Get().GetComponentsInChildren<PlayerCarViewer>());
	}

	[Fact]
	public void SimulatorTimesAFullyUpgradedCarFasterThanAStockOne_EnteringAtTheSimCarsButtonsCalls()
	{
		GameStart.Ensure();
		// What GameSimulatorGUI's "SIM Cars" button does for each car: one time without upgrades, one with all at maximum.
		var car = new CarParams { id = "1" };
		car.SetUpgrades(new UpgradeVals());
		int stock = car.GetSimTime(true, false);
		car.SetUpgrades(UpgradeVals.GetMax());
		int max = car.GetSimTime(true, false);

		Assert.InRange(stock, 5000, 29999);
		Assert.InRange(max, 5000, stock - 1);
	}
}
