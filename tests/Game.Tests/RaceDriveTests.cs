/*
 * Drives a whole race in the Game_ChinaTown scene, which BuildRaceScene creates in code when the
 * engine loads that scene name. BuildRaceScene places the prefabs the race loads into
 * Resources.TestPrefabs and records each path in a static list, so that RemoveSuppliedPrefabs can
 * take them out again. The test steps the engine at fixed frame times. Each frame it reads the
 * car's RPM, gear and shift grade to decide which button's touch handlers to call. It then lets
 * the game's own end sequence carry on back to Menu. The finally block undoes the scene builder,
 * the prefabs, the race, the tutorial step, the emblem flag and the time scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceDriveTests
{
	/// <summary>
	/// Holds the paths supplied since the last RemoveSuppliedPrefabs; being static, it is shared
	/// with any other test that uses BuildRaceScene as a scene builder.
	/// </summary>
	static readonly List<string> supplied = new List<string>();

	static void Supply(string path, Component prefab)
	{
		// The loaded component's own object is stored, and it replaces any prefab already set at
		// that path.
		Resources.TestPrefabs[path] = prefab.gameObject;
		supplied.Add(path);
	}

	static GameObject Child(Component parent, string name)
	{
		var go = new GameObject(name);
		// A null parent leaves the object at the root, as happens for EndCamera.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	internal static void RemoveSuppliedPrefabs()
	{
		foreach (var path in supplied) Resources.TestPrefabs.Remove(path);
		supplied.Clear();
	}

	static T Add<T>(Component parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

	/// <summary>
	/// Gives a car the child objects, audio sources and particle sequences the race code reads.
	/// </summary>
	static Car MakeCar(Component root, string name)
	{
		var car = Add<Car>(root, name);
		car.jetSki = Child(car, "jetSki");
		car.boat = Child(car, "boat");
		car.positionOffset = Child(car, "offset").transform;
		car.carAudio = Add<CarAudio>(car, "audio");
		car.carAudio.gameObject.AddComponent<AudioSource>();
		car.carAudio.nitroSource = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.carAudio.gearShiftSource = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.carAudio.wheelspinSource2 = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.jetSkiParticles = Add<StartParticleSequence>(car, "jetSkiParticles");
		// Range(1, 5) yields tiers 1 to 5, so there are five sequences at indices 0 to 4.
		car.particlesForTier = Enumerable.Range(1, 5).Select(t => Add<StartParticleSequence>(car, "particles" + t)).ToArray();
		return car;
	}

	// The scene "Game_ChinaTown" for the fields RaceControl, RaceUI and the race buttons touch, for the race in Race.current.
	// The boat models, the ambient audio and the emblem are prefabs the project lacks: the stand-in's blank placeholders,
	// wired as the real prefabs are where the game reads them. Other tests may call this as a scene builder.
	internal static void BuildRaceScene()
	{
		// Distinct makes a car shared by the player and the opponent get its model loaded and its
		// path supplied only once.
		foreach (var id in new[] { Race.current.playerCarParams.id, Race.current.opponent.carParams.id }.Distinct())
		{
			string path = "Prefabs/" + CarManager.Instance.GetCar(id).modelId;
			var model = Resources.Load<VesselModel>(path);
			model.bodyGroup = Child(model, "BodyGroup").transform;
			model.colorableRenderers = new Renderer[] { Add<MeshRenderer>(model, "Body") }; // a boat with no glass
			Supply(path, model);
		}
		var ambient = Resources.Load<AmbientAudio>("Prefabs/_Ambient");
		ambient.ambientSource = ambient.gameObject.AddComponent<ImprovedAudioSource>();
		ambient.carrierSource = ambient.gameObject.AddComponent<ImprovedAudioSource>();
		Supply("Prefabs/_Ambient", ambient);
		// The path depends on the race's tier: tier 1 gives Prefabs/s01_emblem.
		string emblem = "Prefabs/s0" + Race.current.raceData.Tier + "_emblem";
		var emblemPrefab = Resources.Load<EmblemAnimScript>(emblem);
		emblemPrefab.anim = emblemPrefab.gameObject.AddComponent<Animation>();
		Supply(emblem, emblemPrefab);
		var overlay = Resources.Load<RaceFinishedOverlay>("Prefabs/RaceFinishedOverlay");
		overlay.resultPic = Add<SpriteRenderer>(overlay, "result");
		overlay.car = Child(overlay, "car").transform;
		// The overlay's from and to points are one transform.
		overlay.carFromPoint = overlay.carToPoint = Child(overlay, "point").transform;
		overlay.spinGroup = Child(overlay, "spin").transform;
		Supply("Prefabs/RaceFinishedOverlay", overlay);

		var rc = new GameObject("RaceControl").AddComponent<RaceControl>();
		var ui = rc.ui = Add<RaceUI>(rc, "RaceUI");
		ui.control = rc;
		ui.input = Add<MTouchSCamController>(ui, "input");
		ui.throttle = Add<RaceUIBoolButton>(ui, "throttle");
		ui.gearUp = Add<ShiftButton>(ui, "shift");
		ui.gearUp.control = ui;
		ui.gearUp.methodToCall = "GearUpAction";
		ui.gearUp.underlay = ui.gearUp.gameObject.AddComponent<SpriteRenderer>();
		// The glow underlay reuses the underlay renderer, and each sprite and color array holds
		// four default entries.
		ui.gearUp.glowUnderlay = ui.gearUp.underlay;
		ui.gearUp.glowSprites = new Sprite[4];
		ui.gearUp.pressedColors = ui.gearUp.releasedColors = new Color[4];
		var nitro = ui.nitroButton = Add<NitroButton>(ui, "nitro");
		nitro.control = ui;
		nitro.methodToCall = "NitroAction";
		// All five nitro renderers are one SpriteRenderer.
		nitro.underlay = nitro.thunder = nitro.thunderGlow = nitro.nitrousGlow = nitro.nitrous = nitro.gameObject.AddComponent<SpriteRenderer>();
		ui.pauseButton = Child(ui, "pause");
		ui.clock = Add<RaceClock>(ui, "clock");
		ui.clock.gearDisplay = Add<SpritableTextMeshPro>(ui.clock, "gear");
		ui.clock.gearDisplay.tmPro = ui.clock.gearDisplay.gameObject.AddComponent<TMPro.TextMeshPro>();
		ui.clock.gameObject.SetActive(false);	// the rev gauge: its own Update only draws
		ui.clock.shiftBar = Add<CircularColoredBar>(ui.clock, "shiftBar");
		ui.clock.shiftBar.pic = ui.clock.shiftBar.gameObject.AddComponent<MeshRenderer>();
		ui.clock.perfectPointPivot = Child(ui.clock, "pivot").transform;
		ui.countdown = Add<RaceCountdown>(ui, "countdown");
		ui.countdown.source = ui.countdown.gameObject.AddComponent<AudioSource>();
		ui.countdown.display = ui.countdown.gameObject.AddComponent<SpriteRenderer>();
		ui.countdown.countSprites = new Sprite[4];
		ui.playerProgressBar = Add<RaceProgressBar>(ui, "playerBar");
		ui.opponentProgressBar = Add<RaceProgressBar>(ui, "opponentBar");
		foreach (var bar in new[] { ui.playerProgressBar, ui.opponentProgressBar })
		{
			bar.indicator = bar.gameObject.AddComponent<SpriteRenderer>().transform;
			bar.bar = bar.gameObject.AddComponent<MeshRenderer>().transform;
		}
		ui.timeDisplay = Add<SpritableTextMeshPro>(ui, "time");
		ui.timeDisplay.tmPro = ui.timeDisplay.gameObject.AddComponent<TMPro.TextMeshPro>();
		ui.overlay = Child(ui, "overlay");
		ui.skipIntroCollider = Child(ui, "skip");
		var tut = Add<RaceTutorialElements>(ui, "tutorial");
		tut.gearShiftReminder = Child(tut, "reminder");

		// The quarter track spans world coordinates 0 to 400 for a distance of 0.25, and the half
		// track spans 0 to 800 for 0.5, giving the same length per unit of distance.
		rc.quarterVariant = new RaceControl.TrackVariant { worldCoordStart = 0, worldCoordEnd = 400, distance = 0.25f };
		rc.halfVariant = new RaceControl.TrackVariant { worldCoordStart = 0, worldCoordEnd = 800, distance = 0.5f };
		rc.player = new RaceControl.Racer { car = MakeCar(rc, "player") };
		rc.player.car.isPlayer = true;
		rc.opponent = new RaceControl.Racer { car = MakeCar(rc, "opponent") };
		rc.playerAnimator = Add<Animator>(rc, "playerAnimator");
		rc.opponentAnimator = Add<Animator>(rc, "opponentAnimator");
		rc.animators = new RuntimeAnimatorController[6];
		rc.waterMaterial = Add<MeshRenderer>(rc, "water").gameObject;
		rc.tribune = Add<TribuneScript>(rc, "tribune");
		rc.tribune.people = rc.tribune.gameObject.AddComponent<MeshRenderer>();
		rc.tribune.shirtColors = new Color[6];
		rc.fireworks = Child(rc, "fireworks");
		rc.fireworks.SetActive(false);
		// EndCamera is its own root object and not a child of RaceControl; it is linked back
		// through raceControl.
		var end = rc.endCamController = Add<EndCameraController>(null, "EndCamera");
		end.cam = Add<Camera>(end, "cam");
		end.mainCamera = Child(end, "mainCamera");
		end.anim = end.gameObject.AddComponent<Animation>();
		end.winAnim = Child(end, "win");
		end.loseAnimation = Child(end, "lose");
		end.emblemCam = Add<Camera>(end, "emblemCam");
		end.emblemParent = Child(end, "emblemParent").transform;
		end.raceControl = rc;
	}

	/// <summary>
	/// A press is a touch down and a touch up at the same point within one frame.
	/// </summary>
	static void Press(MultiTouchable button)
	{
		button.OnTouchDown(Vector2.zero);
		button.OnTouchUp(Vector2.zero);
	}

	// The player holds the rev needle in the launch band through the countdown, shifts gear 1 in the perfect band, gear 2
	// at once, gear 3 late, fires nitro, then shifts perfectly; pressing the buttons' own touch handlers.
	[Fact]
	public void RaceFromSceneLoadToFinish_GradesLaunchAndShiftsByRpmBandsAndRecordsTimesAndWinner()
	{
		GameStart.Ensure();
		// These start values are put back in finally.
		Race before = Race.current;
		var step = TutorialManager.Instance.Step;
		bool canGo = BossEmblem.Instance.canGo;
		float timeScale = Time.timeScale;
		RaceControl rc = null;
		try
		{
			TutorialManager.Instance.DebugSetStep(TutorialStep.TutorialFinished);
			// The first ranking race of tier 1 (a fixed opponent), in car 13 with every upgrade at level 3.
			Race.SetNew(RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0], new CarParams { id = "13", upgradeLevels = new UpgradeVals(3, 3, 3, 3, 3, 3, 3) });
			// The builder must be registered before LoadScene so that loading the name builds the
			// scene.
			Engine.SceneBuilders["Game_ChinaTown"] = BuildRaceScene;
			Engine.LoadScene("Game_ChinaTown");
			rc = Object.FindObjectOfType<RaceControl>();
			GameStart.Run(1.1f);
			var car = rc.player.car;
			var ui = rc.ui;
			// The gear data is read once, before the start, and only its launch band is used.
			var band = car.GetCurrentGearData();
			// At 90 frames a second: one race tick a frame at most, so the player can answer every tick.
			for (int frame = 0; frame < 9000 && rc.state != RaceControl.State.Finished; frame++)
			{
				// The loop ends when the race is Finished or after 9000 frames, which is 100 s at
				// 1/90 s a frame.
				var shift = car.CurrentPotentialShiftType;
				if (rc.state != RaceControl.State.Started)
				{
					// Before the start, the throttle is held while the RPM is below the middle of
					// the perfect band and released above it; a band of 5000 to 6000 gives 5500.
					if (car.RPM < (band.perfectRPM + band.perfectMaxRPM) / 2) ui.throttle.OnTouchDown(Vector2.zero);
					else ui.throttle.OnTouchUp(Vector2.zero);
				}
				else if (!car.IsShifting && car.GearNum < car.MaxGear)
				{
					// Because && binds tighter than ||, this shifts gear 2 at once, gear 3 only
					// when late, and every other gear only when perfect, which gives the one
					// early, one late and three perfect shifts asserted below.
					if (car.GearNum == 2 || car.GearNum == 3 && shift == Car.ShiftType.Late || car.GearNum != 3 && shift == Car.ShiftType.Perfect) Press(ui.gearUp);
					// Nitro is fired in gear 4 only if it is off and its tank is full; this check
					// runs after the shift press in the same frame.
					if (car.GearNum == 4 && !car.NitroOn && car.NitroCurrentTime == car.NitroMaxTime) Press(ui.nitroButton);
				}
				Engine.Frame(1f / 90);
			}

			Assert.Empty(Engine.Exceptions);
			Assert.Equal(RaceControl.State.Finished, rc.state);
			// A tank below its maximum shows that the nitro was actually used.
			Assert.True(car.NitroCurrentTime < car.NitroMaxTime);
			var result = Race.current.playerResult;
			Assert.True(result.perfectStart);
			Assert.Equal(new[] { 3, 1, 1 }, new[] { result.perfectShifts, result.earlyShifts, result.lateShifts });
			// The player's time must be at least 10 s and at least 500 ms faster than the
			// opponent's.
			Assert.InRange(result.timeMillis, 10000, Race.current.opponentResult.timeMillis - 500);
			Assert.True(Race.current.HasPlayerWon());

			// The game's own end sequence: end camera, emblem, overlay, "IntersceneLoader", then "Menu".
			for (int frame = 0; frame < 900 && Application.loadedLevelName != "Menu"; frame++) Engine.Frame(1f / 30);
			// The end sequence gets at most 900 frames of 1/30 s, which is 30 s.
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			// The builder and the supplied prefabs are removed so that later loads of
			// Game_ChinaTown are not built from this test's scene.
			Engine.SceneBuilders.Remove("Game_ChinaTown");
			RemoveSuppliedPrefabs();
			Race.current = before;
			TutorialManager.Instance.DebugSetStep(step);
			BossEmblem.Instance.canGo = canGo;
			// The time scale saved at the start of the test is put back.
			Time.timeScale = timeScale;
		}
	}
}
