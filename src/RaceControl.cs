/*
 * Runs one drag race in the scene: it reads `Race.current` (creating a debug race if there is
 * none), picks the quarter or half track variant, and configures the player's and the opponent's
 * vehicles. After the loader hides, it plays the intro cameras. Countdown callbacks then move the
 * race through Revving to Started. From then on `Update` feeds `Tick`, with either the frame delta
 * or fixed 0.0166-second slices. Each tick turns speed into distance, maps it onto the world
 * track, switches end cameras and checks for a finish. At the finish, an unfinished opponent's
 * time is simulated and ties are broken. Results go back into `Race` before the end animation and
 * overlays play. `raceTime`, `lastFrameRaceTime` and `state` are shared across these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;

public class RaceControl : MonoBehaviour {
    /// <summary>
    /// Race flow is NotStarted → Revving → Started → Finished; `Stopped` is not assigned anywhere
    /// in this class. While the state is NotStarted, `Update` only listens for intro-skip keys and
    /// does not tick the race.
    /// </summary>
    public enum State {
        NotStarted, Revving, Started, Finished, Stopped
    }

    [Serializable]
    public class Racer {
        public Car car;
        public string carId;
        public StatGroup stats;
        public int rating;

        public float distance;
        public float lastDistance;
        public float progress;
        public int time;
        public bool finished;
        public float finishSpeed;
        /// <summary>
        /// Stay null until the speed first exceeds 60 or 100, so each one records only the first
        /// crossing.
        /// </summary>
        public int? timeTo60;
        public int? timeTo100;

        public Racer() { }

        /// <summary>
        /// Copies the car reference and the progress fields, but not `time`, `finishSpeed`,
        /// `carId`, `stats` or `rating`. Ticking the copy's car advances the very same `Car` object
        /// as the source racer's.
        /// </summary>
        public Racer(Racer racer) {
            car = racer.car;
            distance = racer.distance;
            lastDistance = racer.lastDistance;
            progress = racer.progress;
            finished = racer.finished;
            timeTo60 = racer.timeTo60;
            timeTo100 = racer.timeTo100;
        }

        /// <summary>
        /// Combines the car's shift and start counters with this racer's timing into the result
        /// that `Race` stores.
        /// </summary>
        public Race.Result GetRaceResult() {
            return new Race.Result() {
                perfectShifts = car.GetPerfectShiftCount(),
                perfectStart = car.HadPerfectStart(),
                earlyShifts = car.GetEarlyShiftCount(),
                lateShifts = car.GetLateShiftCount(),
                finishSpeed = finishSpeed,
                timeMillis = time,
                timeTo60Millis = timeTo60,
                timeTo100Millis = timeTo100
            };
        }
    }

    [Serializable]
    public class TrackVariant {
        // Car's world coordinates of starting/finishing times
        public float worldCoordStart;
        public float worldCoordEnd;

        public float distance;

        /// <summary>
        /// Not serialized, so it is zero until `CalcWorldDistance` runs; for example, start 0 and
        /// end -402 give 402.
        /// </summary>
        [NonSerialized] public float worldDistance;

        public TrackVariant() { }

        public void CalcWorldDistance() {
            worldDistance = Math.Abs(worldCoordStart - worldCoordEnd);
        }
    }

    /// <summary>
    /// Meters per mile, used to compare the remaining race distance in miles against the camera's
    /// meter thresholds.
    /// </summary>
    private const float Miles2Meters = 1609f;

    private Race race;

    public TrackVariant quarterVariant;
    public TrackVariant halfVariant;
    private TrackVariant currentTrackVariant;

    public State state;

    /// <summary>
    /// `raceTime` as it stood at the end of the previous `Tick`; `ProcessRacer` interpolates
    /// between it and `raceTime` to place the exact finish moment.
    /// </summary>
    private float lastFrameRaceTime;
    private float raceTime = 0;
    /// <summary>
    /// Leftover frame time that has not yet been consumed by fixed-step ticks, carried over into
    /// the next frame.
    /// </summary>
    private float bufferTime = 0;

    public RaceUI ui;

    public Racer player;
    public WaterParticleController playerParticles;
    public Racer opponent;
    public WaterParticleController opponentParticles;
    /// <summary>
    /// True when the race data has no opponent; in that case the opponent is neither ticked nor
    /// moved, and the player always wins.
    /// </summary>
    private bool isSoloRace;
    public static event Action<bool> PausedEvent;
    public static event Action WillEndEvent;

    public RaceCameraControl cameraControl;

    public bool endIntroCameras;
    public bool isPaused;
    public bool debugGUI = true;
    /// <summary>
    /// Becomes true only once the intro cameras have finished (or immediately when there is no
    /// camera control), and is cleared by `RaceWillEnd`.
    /// </summary>
    private bool pausable;

    public Transform startLine;
    public Transform finishLine;

    public RoadTextureSwapper roadTextureSwapper;

    /// <summary>
    /// One-shot latch: the close-finish check in `CheckEndCameras` is evaluated only on the first
    /// tick where either racer is near the finish.
    /// </summary>
    private bool endCameraEvenFinishPassed;
    private bool switchedToEndCam;

    public bool fixedStep;
    private int mapTier;

    public ImprovedAudioSource unevenEndingAudio;
    public ImprovedAudioSource evenEndingAudio;
    public bool ignoreCloseEndCam = false;

    public EndCameraController endCamController;
    public Animator playerAnimator, opponentAnimator;
    public RuntimeAnimatorController[] animators;

    public GameObject fireworks;
    public float fireworksOffset;
    public GameObject waterMaterial;

    public TribuneScript tribune;

    private RaceFinishedOverlay finishedOverlay;

    private bool introSkiped;
    public bool canSkipIntro;

    /// <summary>
    /// Input stays off until the loader is gone. The `LoaderHidden` subscription is removed again
    /// in `OnDestroy`, so a destroyed instance is not called back.
    /// </summary>
    private void Awake() {
        Global.Init();
        ui.SetInputActive(false);

        // We need to wait for the loader screen to disappear in order
        // to play the camera animation.
        RaceLoader.LoaderHidden += LoaderHidden;
    }

    /// <summary>
    /// `LoadCurrentRace` must run first because it configures `player.car`, which `ui.SetCar` and
    /// the later steps rely on. The time scale is reset to 1 in case a paused scene left it at 0.
    /// </summary>
    private void Start() {
        Global.LateInit();
        LoadCurrentRace();
        SetState(State.NotStarted);
        ui.SetCar(player.car);

        if (cameraControl) cameraControl.control = this;

        AmbientAudio.EnsureCreated();

        // Scenes whose name contains "Carrier" get the carrier ambient audio setup.
        if (Application.loadedLevelName.Contains("Carrier")) {
            AmbientAudio.Instance.SetForCarrier();
        }

        HandleLoader();
        Time.timeScale = 1;
        fixedStep = GameData.instance.fixedStep;

        Resources.UnloadUnusedAssets();

        // The overlay is created now but kept hidden; the finish, quit and restart paths later
        // play it or destroy it.
        finishedOverlay = RaceFinishedOverlay.Create(race.RaceVariant == RaceVariant.Daily);
        finishedOverlay.SetActive(false);

        StringManager.RefreshCurrentFont();

        endCamController.InstatiateEmblem();
    }

    /// <summary>
    /// Camera and start-line setup here happens before `SetupRacers`, so the start line takes the
    /// player's position as it was placed in the scene, not `worldCoordStart`.
    /// </summary>
    private void LoadCurrentRace() {
        // Create debug race if not loaded from menu
        if (Race.current == null) Race.SetDebug();

        race = Race.current;

        currentTrackVariant = race.raceData.distance == RaceDistance.Quarter ? quarterVariant : halfVariant;
        currentTrackVariant.CalcWorldDistance();

        if (startLine) startLine.SetPositionXYZ(player.car.transform.position);
        if (finishLine) finishLine.SetLocalPositionX(currentTrackVariant.worldCoordEnd);
        if (cameraControl) {
            if (startLine) cameraControl.SetupStartCam(startLine.position);
            cameraControl.SetupEndCam(player.car.transform, currentTrackVariant.worldCoordEnd);
        }

        // An explicit map tier override wins over the race tier; the result is passed to each
        // car's model setup.
        mapTier = race.raceData.mapTierOverride.HasValue
            ? race.raceData.mapTierOverride.Value
            : race.raceData.Tier;

        SetupRacers();
        ui.SetTime(0);

        if (cameraControl) {
            // Maps power onto a chase multiplier from 1.0 down to 0.55: power 200 or less gives
            // 1.0, 1400 or more gives 0.55, and 800 gives (1 − 0.5) × 0.45 + 0.55 = 0.775.
            cameraControl.SetStartChaseMult((1f - Mathf.InverseLerp(200, 1400, player.stats.Power)) * 0.45f + 0.55f);
        }
    }

    /// <summary>
    /// Without a `RaceLoader` instance, no `LoaderHidden` event would arrive, so the callback is
    /// scheduled directly after one second.
    /// </summary>
    private void HandleLoader() {
        if (RaceLoader.instance) {
            RaceLoader.instance.GameLoadedAfterDelay(1);
        }
        else {
            this.Invoke(LoaderHidden, 1);
        }
    }

    /// <summary>
    /// With camera control, pausing stays disabled until `IntroCamerasFinished` is called.
    /// </summary>
    private void LoaderHidden() {
        ui.SetSkipColliderActive(true);
        ui.SetInputActive(true);
        if (cameraControl) {
            cameraControl.PlayCameras();
        }
        else {
            pausable = true;
        }
    }

    /// <summary>
    /// Marks the intro as ended but leaves `pausable` alone; that flag is set only in
    /// `IntroCamerasFinished`.
    /// </summary>
    public void SkipIntroCameras() {
        if (cameraControl) {
            cameraControl.SkipIntroCams();
            endIntroCameras = true;
        }
    }

    public void IntroCamerasFinished()
    {
        endIntroCameras = true;
        pausable = true;
        ui.FadeFromBlack();
        ui.SetSkipColliderActive(false);
    }

    /// <summary>
    /// Every state change goes through here so the UI always mirrors `state`.
    /// </summary>
    private void SetState(State state) {
        this.state = state;
        ui.SetForRaceState(state);
    }

    /// <summary>
    /// Both vehicle models are first hidden on both racers, then Daily races show the jet ski and
    /// every other variant shows the boat.
    /// </summary>
    private void SetupRacers() {
        player.car.jetSki.SetActive(false);
        player.car.boat.SetActive(false);
        opponent.car.jetSki.SetActive(false);
        opponent.car.boat.SetActive(false);

        if (race.RaceVariant == RaceVariant.Daily) {
            player.car.jetSki.SetActive(true);
            opponent.car.jetSki.SetActive(true);
        }
        else {
            player.car.boat.SetActive(true);

            opponent.car.boat.SetActive(true);
        }

        // SETUP PLAYER CAR

        SetupPlayer();

        // SETUP OPPONENT CAR (if any)

        SetupOpponent();

        if (race.RaceVariant != RaceVariant.Daily) {
            // Animator controllers are indexed by tier. In a solo race the opponent animator takes
            // the player's tier.
            playerAnimator.runtimeAnimatorController = animators[player.car.tier];
            opponentAnimator.runtimeAnimatorController = animators[isSoloRace ? player.car.tier : opponent.car.tier];
        }

        // Water amplitude is set from the race tier; the Daily block comes after it, so Daily
        // settings override any tier value.
        if (race.raceData.Tier == 1) {
            var mat = waterMaterial.GetComponent<MeshRenderer>().material;
            mat.SetFloat("_Amplitude", 0.07f);
        }
        else if (race.raceData.Tier == 5) {
            var mat = waterMaterial.GetComponent<MeshRenderer>().material;
            mat.SetFloat("_Amplitude", 0.04f);
        }

        if (race.RaceVariant == RaceVariant.Daily) {
            var mat = waterMaterial.GetComponent<MeshRenderer>().material;
            mat.SetFloat("_Amplitude", 0.05f);
            mat.SetFloat("_ShakeWindspeed", 7);
        }
    }

    /// <summary>
    /// Chooses the player's car parameters, applies the power boost, builds the model and engine,
    /// and places the car at the track start.
    /// </summary>
    private void SetupPlayer() {
        var debugPlayer = GetComponentInChildren<DebugPlayer>();

        CarParams carParams = null;
        // Starts at the mechanic's help multiplier when the race is boosted, otherwise at 1.
        var powerBoost = race.isPlayerBoosted ? GameData.instance.mechanic.helpPowerMultiplier : 1f;

        CarColorPreset colorOverride = null;

        // Debug parameters are used only in a debug race that has an enabled `DebugPlayer` child.
        if (race.isDebug && debugPlayer && debugPlayer.use) {
            carParams = debugPlayer.carParams;
            colorOverride = debugPlayer.colorOverride;

        }
        else {
            carParams = race.playerCarParams;
            colorOverride = carParams.GetColor();

            // When the race does not use the player's own car and a rating override is set, the
            // power is scaled from the car's rating toward the override rating.
            if (!race.UsePlayerCar) powerBoost *= race.playerRatingOverride > 0
                ? GameUtils.GetPowerMultiplier(race.playerCarParams.Rating, race.playerRatingOverride)
                : 1;
        }

        CarData carData = CarManager.Instance.GetCar(carParams.id);

        // Daily races get an empty model id and skip model, colour and part-group setup; engine
        // and audio are configured for every variant.
        if (race.RaceVariant != RaceVariant.Daily) {
            player.car.Setup(carParams.Stats, carData.modelId, powerBoost);
            player.car.SetupModel(colorOverride, carParams.decalId, mapTier, carData.tier, carParams.GetDecalColor());

            if (carData.HasPartGroups()) {
                // An empty `partGroupId` falls back to the car's default part group.
                player.car.SetupModelPartGroups(carParams.id, string.IsNullOrEmpty(carParams.partGroupId)
                    ? carData.GetDefaultPartGroupId()
                    : carParams.partGroupId);
            }
        }
        else {
            player.car.Setup(carParams.Stats, string.Empty, powerBoost);
        }

        player.car.SetupEngine(carData.GetEngineProfile(carParams.upgradeLevels.engine));
        player.car.SetupAudio(carParams.upgradeLevels.nitro);

        player.carId = carParams.id; // Save setup car ID
        player.car.tier = carData.tier;
        player.stats = carParams.Stats;

        player.car.SetPosition(currentTrackVariant.worldCoordStart);

        // Per-tier visual fixes: height offset 0.18 for tier 1, -0.14 for tier 2, 0.15 for tier 4
        // and 0.16 for tier 5, with 1.5× scale for tiers 1 and 4.
        if (race.RaceVariant != RaceVariant.Daily) {
            if (player.car.tier == 1) player.car.positionOffset.SetLocalPositionY(0.18f);
            else if (player.car.tier == 2) player.car.positionOffset.SetLocalPositionY(-0.14f);
            else if (player.car.tier == 5) player.car.positionOffset.SetLocalPositionY(0.16f);

            if (player.car.tier == 4) player.car.positionOffset.SetLocalPositionY(0.15f);

            if (player.car.tier == 1 || player.car.tier == 4) player.car.transform.localScale = Vector3.one * 1.5f;
        }

        // Outside Daily races a car with tier ≥ 1 uses `particlesForTier[tier - 1]`; Daily races
        // and tier 0 fall back to the jet-ski particles.
        if (Race.current.RaceVariant != RaceVariant.Daily && player.car.tier > 0)
            player.car.particlesForTier[player.car.tier - 1].gameObject.SetActive(true);
        else player.car.jetSkiParticles.gameObject.SetActive(true);
    }

    /// <summary>
    /// Configures the opponent when the race data has one; otherwise it only marks the race as
    /// solo, and the opponent car is not set up.
    /// </summary>
    private void SetupOpponent() {
        if (race.raceData.GetOpponent() != null) {
            Opponent op = null;
            var debugOpponent = GetComponentInChildren<DebugOpponent>();

            CarColorPreset colorOverride = null;

            // The debug opponent is used when it is enabled and either the race is a debug race or
            // `forceUse` is set.
            if (debugOpponent && debugOpponent.use && (race.isDebug || debugOpponent.forceUse)) {
                op = debugOpponent.opponent;
                colorOverride = debugOpponent.colorOverride;
            }
            else {
                op = race.opponent;
                colorOverride = op.currentColor;

                // A random-coloured opponent is re-rolled at most 10 times while its colour
                // compares equal to the player's, so a match can remain after 10 tries.
                if (op.carParams.IsColorRandom()) {
                    int tries = 0;
                    while (colorOverride == race.playerCarParams.GetColor() && tries++ < 10) {
                        op.RefreshColor();
                        colorOverride = op.currentColor;
                    }
                }
            }

            var carData = CarManager.Instance.GetCar(op.carParams.id);
            // Opponents with a positive rating get their own power multiplier; tutorial races then
            // cut it to 80%.
            var powerBoost = op.rating > 0 ? op.GetPowerMultiplier() : 1f;

            if (race.RaceVariant == RaceVariant.Tutorial) powerBoost *= .8f;

            opponent.car.Setup(op.GetStats(), carData.modelId, powerBoost);
            opponent.car.SetupEngine(carData.GetEngineProfile(op.carParams.upgradeLevels.engine));
            opponent.car.SetupModel(colorOverride, op.currentDecal, mapTier, carData.tier, op.carParams.GetDecalColor());
            opponent.car.SetupAudio(op.carParams.upgradeLevels.nitro);
            opponent.car.SetupForAI();

            if (carData.HasPartGroups())
                opponent.car.SetupModelPartGroups(op.carParams.id, string.IsNullOrEmpty(op.carParams.partGroupId)
                    ? carData.partGroups.GetRandom().id
                    : op.carParams.partGroupId);

            opponent.car.tier = carData.tier;
            opponent.car.SetPosition(currentTrackVariant.worldCoordStart);

            // Unlike the player, these offsets and scales are chosen by the race tier, not by the
            // car's tier.
            if (race.RaceVariant != RaceVariant.Daily) {
                if (race.raceData.Tier == 1) opponent.car.positionOffset.SetLocalPositionY(0.18f);
                else if (race.raceData.Tier == 2) opponent.car.positionOffset.SetLocalPositionY(-0.14f);
                else if (race.raceData.Tier == 5) opponent.car.positionOffset.SetLocalPositionY(0.16f);

                if (race.raceData.Tier == 1 || race.raceData.Tier == 4)
                    opponent.car.transform.localScale = Vector3.one * 1.5f;
            }

            // During the first tutorial opponent races, scale and height are reset regardless of
            // tier.
            if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace ||
                TutorialManager.Instance.Step == TutorialStep.InitialOpponentRaceLost) {
                opponent.car.transform.localScale = Vector3.one;
                opponent.car.positionOffset.SetLocalPositionY(-0.14f);
            }

            if (Race.current.RaceVariant != RaceVariant.Daily && opponent.car.tier > 0)
                opponent.car.particlesForTier[opponent.car.tier - 1].gameObject.SetActive(true);
            else opponent.car.jetSkiParticles.gameObject.SetActive(true);

            isSoloRace = false;
        }
        else {
            isSoloRace = true;
        }
    }

    public void CountdownStarted() {
        if (cameraControl)
            cameraControl.CountdownStarted();
    }

    public void CountdownAlmostFinished() {
        if (cameraControl)
            cameraControl.RaceWillStart();
    }

    public void CountdownFinished() {
        StartRace();
    }

    /// <summary>
    /// Only the first call from NotStarted has any effect; repeat calls are ignored.
    /// </summary>
    public void StartRevving() {
        if (state == State.NotStarted) {
            SetState(State.Revving);
            player.car.RevvingStarted();
            if (!isSoloRace) opponent.car.RevvingStarted();
        }
    }

    /// <summary>
    /// `raceTime` keeps growing while revving because `Update` already ticks in that state;
    /// resetting it here makes every recorded time count from the start signal.
    /// </summary>
    private void StartRace() {
        player.car.RaceStarted();
        opponent.car.RaceStarted();
        raceTime = 0;
        SetState(State.Started);

        if (cameraControl)
            cameraControl.StartChasingMainCam();
    }

    /// <summary>
    /// In fixed-step mode, frame time is buffered and consumed in slices of 0.0166 × timeScale. At
    /// timeScale 1, a 0.04-second frame gives two ticks of 0.0166 and carries 0.0068 into the next
    /// frame.
    /// </summary>
    private void Update() {
        if (state != State.NotStarted) {
            var t = Time.deltaTime;

            if (!fixedStep) Tick(t);
            else {
                // Skipped at time scale 0, where the slice length would be zero and the loop would
                // never end.
                if (!Mathf.Approximately(Time.timeScale, 0f)) {
                    bufferTime += t;
                    float fixedStepDeltaTime = 0.0166f * Time.timeScale;

                    bool doFixedStep = bufferTime >= fixedStepDeltaTime;
                    int stepCounter = 0;

                    while (doFixedStep) {
                        t = Mathf.Clamp(bufferTime, 0f, fixedStepDeltaTime);
                        Tick(t);

                        bufferTime -= t;

                        doFixedStep = bufferTime >= fixedStepDeltaTime;
                        stepCounter++;
                    }
                }
            }
        }
        else {
            // Before the race, any of these keys skips the intro cameras once, provided skipping
            // is allowed.
            if (MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Accept)
                || MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Back)
                || MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.MenuRight)
                || MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Nitro)
                || MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Shift)) {
                if (!introSkiped && canSkipIntro) {
                    introSkiped = true;
                    SkipIntroCameras();
                }
            }
        }
    }

    /// <summary>
    /// Within a tick, each car is simulated, then its distance is processed, then it is moved. End
    /// cameras are checked before the finish so both use this tick's distances.
    /// </summary>
    private void Tick(float deltaTime) {
        raceTime += deltaTime;

        player.car.Tick(deltaTime, raceTime);
        ProcessRacer(player, deltaTime);
        RefreshRacerPosition(player);

        if (!isSoloRace) {
            opponent.car.Tick(deltaTime, raceTime);
            ProcessRacer(opponent, deltaTime);
            RefreshRacerPosition(opponent);
        }

        CheckForMapBlur();
        CheckEndCameras();
        CheckForFinish();

        // Saved last so the next tick's finish interpolation sees this tick's time as its
        // "previous frame".
        lastFrameRaceTime = raceTime;
    }

    /// <summary>
    /// Places the car between the start and end world coordinates according to its progress
    /// fraction.
    /// </summary>
    private void RefreshRacerPosition(Racer racer) {
        racer.car.SetPosition(Helper.ULerp(currentTrackVariant.worldCoordStart, currentTrackVariant.worldCoordEnd,
            racer.progress));
    }

    private void CheckForMapBlur() {
        // Swaps the road texture once, on the first tick where the player's speed exceeds 20.
        if (roadTextureSwapper && !roadTextureSwapper.swapped && player.car.Speed > 20) roadTextureSwapper.SwapTexture();
    }

    /// <summary>
    /// The finish is triggered only by the player; an opponent who is still racing gets a simulated
    /// time so both results exist. Setting the state to Finished stops this from firing again.
    /// </summary>
    private void CheckForFinish() {
        if (state != State.Finished && player.finished) {
            if (!isSoloRace && !opponent.finished) EstimateOpponentTime();

            RaceFinished();
        }
    }

    /// <summary>
    /// Remaining distance in miles is converted to meters and compared with the camera thresholds.
    /// For example, on a 0.25-mile track a player at 0.2 miles is 0.05 × 1609 ≈ 80 m from the
    /// finish.
    /// </summary>
    private void CheckEndCameras() {
        if (cameraControl && !switchedToEndCam) {
            bool playerCloseToFinish = (currentTrackVariant.distance - player.distance) * Miles2Meters < cameraControl.endCameraDistance;
            bool opponentCloseToFinish = (currentTrackVariant.distance - opponent.distance) * Miles2Meters < cameraControl.endCameraDistance;

            if (!endCameraEvenFinishPassed) {
                if (playerCloseToFinish || opponentCloseToFinish) { // any is close to finish
                    if (!ignoreCloseEndCam) {
                        endCameraEvenFinishPassed = true;

                        // The dedicated end camera is used only for a close race: when the gap
                        // between the racers is under `endCameraDistanceDelta` meters at the
                        // moment either first gets near the finish.
                        if (Mathf.Abs(player.distance - opponent.distance) * Miles2Meters <
                            cameraControl.endCameraDistanceDelta) {
                            switchedToEndCam = true;
                            cameraControl.SwitchToEndCam();

                            if (evenEndingAudio) evenEndingAudio.Play();

                            RaceWillEnd();
                        }
                    }
                }
            }

            // Otherwise, once the player is within `endCameraSoloDistance`, the uneven-ending
            // audio is scheduled 0.052 s later and the end is announced.
            var playerMet = (currentTrackVariant.distance - player.distance) * Miles2Meters <
                            cameraControl.endCameraSoloDistance;
            if (playerMet && !switchedToEndCam) {
                switchedToEndCam = true;
                if (unevenEndingAudio) unevenEndingAudio.Invoke(unevenEndingAudio.Play, 0.052f);
                RaceWillEnd();
            }
        }
    }

    /// <summary>
    /// Can run twice in one race, once from `CheckEndCameras` and again from `RaceFinished`, so
    /// `WillEndEvent` listeners may be raised twice.
    /// </summary>
    private void RaceWillEnd() {
        ui.RaceWillEnd();
        pausable = false;

        if (WillEndEvent != null)
            WillEndEvent();
    }

    /// <summary>
    /// Simulates the opponent forward in 0.1-second steps until it finishes. It advances `raceTime`
    /// and `lastFrameRaceTime` itself so `ProcessRacer` interpolates the finish within each step.
    /// The copy shares the opponent's `Car`, so the real car is advanced too.
    /// </summary>
    private void EstimateOpponentTime() {
        Racer op = new Racer(opponent);
        while (!op.finished) {
            raceTime += 0.1f;
            op.car.Tick(0.1f);
            ProcessRacer(op, 0.1f);

            lastFrameRaceTime = raceTime;
        }

        opponent.finished = true;
        opponent.finishSpeed = op.finishSpeed;
        opponent.time = op.time;
        opponent.timeTo60 = op.timeTo60;
        opponent.timeTo100 = op.timeTo100;
    }

    /// <summary>
    /// While the race is running and the player hasn't finished, this returns the live clock in
    /// milliseconds; otherwise it returns the stored finish time.
    /// </summary>
    public int GetPlayerRaceTime() {
        if (state == State.Started) {
            if (!player.finished) return (int)(raceTime * 1000);
            return player.time;
        }

        return player.time;
    }

    /// <summary>
    /// Fixed times (20000 vs 21000 ms) decide the result without running the race.
    /// </summary>
    public void ForceRaceWon() {
        if (state != State.Finished) {
            player.time = 20000;
            opponent.time = 21000;

            RaceFinished();
        }
    }

    public void ForceRaceLost() {
        if (state != State.Finished) {
            opponent.time = 20000;
            player.time = 21000;

            RaceFinished();
        }
    }

    /// <summary>
    /// Waits `fireworksOffset` seconds before enabling the fireworks.
    /// </summary>
    IEnumerator StartFireworks() {
        yield return new WaitForSeconds(fireworksOffset);
        fireworks.SetActive(true);
    }

    public void RaceFinished() {
        tribune.PublicOut();
        SetState(State.Finished);

        // Ties are broken before the results are stored, so the strict `<` comparison below always
        // has a winner.
        if (player.time == opponent.time) ResolveEqualTimes();

        race.SetPlayerResult(player.GetRaceResult());
        race.SetOpponentResult(opponent.GetRaceResult());

        var playerWin = isSoloRace || player.time < opponent.time;

        ui.SetInputActive(false);

        endCamController.win = playerWin;
        endCamController.AnimateEnd();

        fireworks.SetActive(true);
        RaceWillEnd();

        if (player.car.HadPerfectRun())
            AchievementManager.Instance.AddPerfectRace();
    }

    /// <summary>
    /// On a loss during the first tutorial opponent race, the retry popup is shown instead of the
    /// loss overlay while the failure count is within the retry limit. With a limit of 2, the first
    /// two losses show the popup and the third plays the loss overlay.
    /// </summary>
    public void StartLoadMenu() {
        bool playerWin = isSoloRace || player.time < opponent.time;

        if (playerWin) {
            finishedOverlay.PlayForWin(null, 0f);
        }
        else {
            if (TutorialManager.Instance.Step == TutorialStep.InitialOpponentRace) {
                TutorialManager.Instance.timesFailedOpponentRace++;

                if (TutorialManager.Instance.timesFailedOpponentRace <=
                    GameData.instance.tutorialData.maxStreetRaceRetries) {
                    ui.ShowTutorialPopup("tutorial_opponent_try_again");
                    ui.SuppressFade();
                    Destroy(finishedOverlay.gameObject);
                    return;
                }
            }

            finishedOverlay.PlayForLoss(null, 0f);
        }
    }

    /// <summary>
    /// Records results like a normal finish but flags the race as forfeited.
    /// </summary>
    public void RaceForfeited(bool restart = false) {
        SetState(State.Finished);

        if (player.time == opponent.time) ResolveEqualTimes();

        race.SetPlayerResult(player.GetRaceResult());
        race.SetOpponentResult(opponent.GetRaceResult());
        race.forfeited = true;

        ui.SetInputActive(false);

        // A plain quit plays the quit overlay. A restart drops the overlay, charges the fuel
        // again, re-applies a mechanic boost if any mechanic races remain, and reloads the map.
        if (!restart) {
            finishedOverlay.PlayForQuit(null, 1);
        }
        else {
            Destroy(finishedOverlay.gameObject);

            PlayerData.TrySpendingFuel(race.raceData.fuelCost, true);
            Race.SetRestart();

            Race.current.isPlayerBoosted = PlayerData.MechanicRaces > 0;
            ProfileData.AddPowerBoost();
            PlayerData.SpendMechanicRace();

            RaceLoader.LoadMap();
        }
    }

    /// <summary>
    /// Breaks a tie by adding 1 ms to the loser: the higher finish speed wins, and equal speeds are
    /// decided by `Random.Range(0, 2)`, which returns 0 or 1.
    /// </summary>
    private void ResolveEqualTimes() {
        // Pretty much randomly choose a winner if speed is tied
        if (player.finishSpeed == opponent.finishSpeed) {
            if (UnityEngine.Random.Range(0, 2) == 0)
                player.time += 1;
            else
                opponent.time += 1;
        }
        else {
            // Opponent underestimated his finish speed
            if (player.finishSpeed > opponent.finishSpeed)
                opponent.time += 1;
            // Overestimated
            else player.time += 1;
        }
    }

    /// <summary>
    /// Advances a racer by speed per hour times the tick length. At speed 120 and a 0.0166 s tick,
    /// that adds 120 / 3600 × 0.0166 ≈ 0.00055 miles. Distance keeps growing after the finish, so
    /// progress can exceed 1.
    /// </summary>
    private void ProcessRacer(Racer racer, float deltaTime) {
        racer.distance += racer.car.Speed / 3600 * deltaTime;
        racer.progress = racer.distance / currentTrackVariant.distance;

        // Only one of the two timers can be set per call because of the `else`, so the 100 timer
        // is set at the earliest one tick after the 60 timer.
        if (!racer.finished) {
            // Update 0 to 60 and 0 to 100 timers
            if (!racer.timeTo60.HasValue && racer.car.Speed > 60)
                racer.timeTo60 = (int)(raceTime * 1000);
            else if (!racer.timeTo100.HasValue && racer.car.Speed > 100)
                racer.timeTo100 = (int)(raceTime * 1000);

            // The finish time is placed between the previous and current tick times by the
            // fraction that `Helper.ProgressWithinBounds` returns for the track distance between
            // `lastDistance` and `distance`.
            if (racer.distance >= currentTrackVariant.distance) {
                // Get time where racer passed finish exactly
                var exactFinishTime =
                    Helper.ProgressWithinBounds(currentTrackVariant.distance, racer.lastDistance, racer.distance) *
                    (raceTime - lastFrameRaceTime) +
                    lastFrameRaceTime;

                racer.time = (int)(exactFinishTime * 1000);
                racer.finishSpeed = racer.car.Speed;
                racer.finished = true;
            }
        }

        // Must run on every call, finished or not, so the next finish interpolation starts from
        // this tick's distance.
        racer.lastDistance = racer.distance;
    }

    /// <summary>
    /// A finished boss race goes to the after-boss loader scene; every other case returns to the
    /// menu.
    /// </summary>
    public void LoadMenu() {
        UnityEngine.Application.backgroundLoadingPriority = ThreadPriority.Low;
        if (race.RaceVariant == RaceVariant.Boss && state == State.Finished)
            UnityEngine.Application.LoadLevelAsync("AfterBossLoader");
        else Application.LoadLevelAsync("Menu");
    }

    private string GetTag() {
        return "[RaceControl] ";
    }

    // -- Pausing System

    public bool CanPause() {
        // Pausing is refused after the finish and once `RaceWillEnd` has cleared `pausable`.
        return pausable && state != State.Finished;
    }

    /// <summary>
    /// Freezes time by setting the time scale to 0: the frame delta becomes zero and the fixed-step
    /// path is skipped entirely.
    /// </summary>
    public void Pause() {
        if (pausable) {
            if (PausedEvent != null)
                PausedEvent(true);

            Time.timeScale = 0;
            isPaused = true;
        }
    }

    /// <summary>
    /// Unlike `Pause`, this runs unconditionally and always restores the time scale to 1.
    /// </summary>
    public void Unpause() {
        if (PausedEvent != null)
            PausedEvent(false);

        Time.timeScale = 1;
        isPaused = false;
    }

    /// <summary>
    /// The race is forfeited before unpausing so its results are already recorded when time
    /// resumes.
    /// </summary>
    public void QuitToMain() {
        RaceForfeited();
        Unpause();
    }

    public void QuitToShop() {
        RaceForfeited();

        Race.current.quitToShop = true;
        Unpause();
    }

    public void RestartRace() {
        RaceForfeited(true);
        Unpause();
    }

    /// <summary>
    /// Matches the subscription made in `Awake`.
    /// </summary>
    private void OnDestroy() {
        RaceLoader.LoaderHidden -= LoaderHidden;
    }
}
