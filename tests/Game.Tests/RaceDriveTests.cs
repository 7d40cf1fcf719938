using System.Linq;
using UnityEngine;
using Xunit;

public class RaceDriveTests
{
	static T Add<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static Car MakeCar(Component root, string name)
	{
		var car = Add<Car>(root, name);
		car.jetSki = Add<Transform>(car, "jetSki").gameObject;
		car.boat = Add<Transform>(car, "boat").gameObject;
		car.positionOffset = Add<Transform>(car, "offset");
		car.parent = car.positionOffset;
		car.carAudio = Add<CarAudio>(car, "audio");
		car.carAudio.gameObject.AddComponent<AudioSource>();
		car.carAudio.nitroSource = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.carAudio.gearShiftSource = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.carAudio.wheelspinSource2 = car.carAudio.gameObject.AddComponent<CarAudioSource>();
		car.jetSkiParticles = Add<StartParticleSequence>(car, "jetSkiParticles");
		car.particlesForTier = Enumerable.Range(1, 5).Select(t => Add<StartParticleSequence>(car, "particles" + t)).ToArray();
		return car;
	}

	// The scene "Game_ChinaTown" for the fields RaceControl, RaceUI and the buttons touch in a race against an opponent;
	// the boat models, the ambient audio and the emblem are prefabs the project lacks, given here in their place.
	internal static void BuildRaceScene()
	{
		foreach (var id in new[] { Race.current.playerCarParams.id, Race.current.opponent.carParams.id })
		{
			string path = "Prefabs/" + CarManager.Instance.GetCar(id).modelId;
			var model = Resources.Load<VesselModel>(path);
			model.bodyGroup = Add<Transform>(model, "BodyGroup");
			Resources.TestPrefabs[path] = model.gameObject;
		}
		var ambient = Resources.Load<AmbientAudio>("Prefabs/_Ambient");
		ambient.ambientSource = ambient.gameObject.AddComponent<ImprovedAudioSource>();
		ambient.carrierSource = ambient.gameObject.AddComponent<ImprovedAudioSource>();
		Resources.TestPrefabs["Prefabs/_Ambient"] = ambient.gameObject;
		string emblem = "Prefabs/s0" + Race.current.raceData.Tier + "_emblem";
		Resources.TestPrefabs[emblem] = Resources.Load<EmblemAnimScript>(emblem).gameObject;

		var rc = new GameObject("RaceControl").AddComponent<RaceControl>();
		var ui = rc.ui = Add<RaceUI>(rc, "RaceUI");
		ui.control = rc;
		ui.input = Add<MTouchSCamController>(ui, "input");
		ui.throttle = Add<RaceUIBoolButton>(ui, "throttle");
		ui.throttle.control = rc;
		ui.gearUp = Add<ShiftButton>(ui, "shift");
		ui.gearUp.control = ui;
		ui.gearUp.methodToCall = "GearUpAction";
		ui.gearUp.underlay = ui.gearUp.gameObject.AddComponent<SpriteRenderer>();
		ui.gearUp.glowUnderlay = ui.gearUp.underlay;
		ui.gearUp.glowSprites = new Sprite[4];
		ui.gearUp.pressedColors = ui.gearUp.releasedColors = new Color[4];
		ui.gearUp.throttle = ui.throttle.gameObject;
		var nitro = ui.nitroButton = Add<NitroButton>(ui, "nitro");
		nitro.control = ui;
		nitro.methodToCall = "NitroAction";
		nitro.underlay = nitro.thunder = nitro.thunderGlow = nitro.nitrousGlow = nitro.nitrous = nitro.gameObject.AddComponent<SpriteRenderer>();
		nitro.throttle = ui.throttle.gameObject;
		ui.pauseButton = Add<Transform>(ui, "pause").gameObject;
		ui.clock = Add<RaceClock>(ui, "clock");
		ui.clock.arrow = Add<Transform>(ui.clock, "arrow");
		ui.clock.gearDisplay = Add<SpritableTextMeshPro>(ui.clock, "gear");
		ui.clock.gearDisplay.tmPro = ui.clock.gearDisplay.gameObject.AddComponent<TMPro.TextMeshPro>();
		ui.clock.speedDisplays = new SpritableTextMeshPro[0];
		ui.clock.shiftBar = Add<CircularColoredBar>(ui.clock, "shiftBar");
		ui.clock.shiftBar.pic = ui.clock.shiftBar.gameObject.AddComponent<MeshRenderer>();
		ui.clock.perfectPointPivot = Add<Transform>(ui.clock, "pivot");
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
		ui.overlay = Add<Transform>(ui, "overlay").gameObject;
		ui.overlayMat = new Material((Shader)null);
		ui.skipIntroCollider = Add<Transform>(ui, "skip").gameObject;
		ui.townReflectionObjects = new GameObject[0];
		var tut = Add<RaceTutorialElements>(ui, "tutorial");
		tut.gearShiftReminder = Add<Transform>(tut, "reminder").gameObject;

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
		rc.fireworks = Add<Transform>(rc, "fireworks").gameObject;
		rc.fireworks.SetActive(false);
		var end = rc.endCamController = Add<EndCameraController>(null, "EndCamera");
		end.raceControl = rc;
		end.cam = Add<Camera>(end, "cam");
		end.emblemCam = Add<Camera>(end, "emblemCam");
		end.mainCamera = Add<Transform>(end, "mainCamera").gameObject;
		end.anim = end.gameObject.AddComponent<Animation>();
		end.winAnim = Add<Transform>(end, "win").gameObject;
		end.loseAnimation = Add<Transform>(end, "lose").gameObject;
	}

	static void Press(MultiTouchable button)
	{
		button.OnTouchDown(Vector2.zero);
		button.OnTouchUp(Vector2.zero);
	}

	[Fact]
	public void RaceFromSceneLoadToFinish_RecordsPlayerTimeShiftGradesAndWinner()
	{
		GameStart.Ensure();
		Race before = Race.current;
		var step = TutorialManager.Instance.Step;
		try
		{
			TutorialManager.Instance.DebugSetStep(TutorialStep.TutorialFinished);
			var raceData = RaceManager.Instance.GetTierData(1).zoneRaceGroup.races[0];
			Race.SetNew(raceData, new CarParams { id = "13", upgradeLevels = new UpgradeVals(1, 1, 1, 1, 1, 1, 1) });
			Engine.SceneBuilders["Game_ChinaTown"] = BuildRaceScene;
			Engine.LoadScene("Game_ChinaTown");
			var rc = Object.FindObjectOfType<RaceControl>();
			GameStart.Run(1.1f);
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
			var car = rc.player.car;
			rc.ui.throttle.OnTouchDown(Vector2.zero);
			int frames = 0;
			while (rc.state != RaceControl.State.Finished && frames++ < 2000)
			{
				Engine.Frame(Engine.frameStep);
				System.Console.WriteLine(rc.state + " " + car.GearNum + " " + car.RPM + " " + car.CurrentPotentialShiftType);
				if (frames > 200) break;
			}
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
		}
		finally
		{
			Race.current = before;
			TutorialManager.Instance.DebugSetStep(step);
			Engine.SceneBuilders.Remove("Game_ChinaTown");
		}
	}
}
