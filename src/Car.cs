/*
 * Simulates one race vehicle's engine and gearbox and pushes the resulting speed and rpm to its
 * model, audio, AI and effects. Before the race, Tick raises or lowers rpm from the throttle flag.
 * RaceStarted makes the launch shift, and from then on Tick integrates speed; acceleration is
 * power over weight, scaled by rpm band, gear, shift grade, wheelspin and nitro. Every Tick sorts
 * the current rpm into a ShiftType band, and ShiftUp turns that band into a timed acceleration
 * factor and records it per gear for the shift-count queries. Setup and SetupEngine replace the
 * default stats and gear table and reset that record, so they belong before RaceStarted.
 */
using UnityEngine;
using MIVEFEN.Helpers;

public class Car : MonoBehaviour, ISampleValueBool, ISampleValueFloat
{
    // private
    private float baseRPM = 1000f;
    private float maxRPM = 8000f;

    private float speed = 0;
    private float rpm = 0;
    private int currentGearIndex = 0;
    private bool throttle;
    public bool started;
    private StatGroup stats = new StatGroup(215, 2679, 3174, 510, 3, 100);

    /// <summary>
    /// Index 0 is the pre-launch gear that RaceStarted shifts out of, so racing starts in gear 1.
    /// SetupEngine resizes this table and overwrites its entries. Each gear's rpm and speed bounds
    /// drive shift grading, rpm and acceleration.
    /// </summary>
    private CarGear[] gears = new CarGear[] {
        new CarGear(1000, 2896, 4692, 4693, 5272, 6500, 0, 29), // 0
        new CarGear(1000, 2896, 4692, 4693, 5272, 6500, 0, 29),
        new CarGear(1000, 2054, 4941, 4942, 5493, 6800, 12, 45),
        new CarGear(1000, 2116, 5224, 5225, 5844, 7000, 25, 68),
        new CarGear(1000, 2529, 5742, 5743, 6325, 7500, 42, 93),
        new CarGear(1000, 2716, 6182, 6183, 6779, 8000, 65, 118),
        new CarGear(1000, 2244, 6343, 6344, 7011, 8000, 95, 140) // 6
    };
    
    // shifting
    public enum ShiftType { VeryEarly, Early1, Early2, Early3, Good, Perfect, Late }
    public enum State { Revving, Started, Finished }
    /// <summary>
    /// One grade per gear, stored at the index of the gear being left, so index 0 holds the launch.
    /// A null entry means that gear has not been graded yet, and the count queries stop at the
    /// first null.
    /// </summary>
    private System.Nullable<ShiftType>[] gearShifts = new System.Nullable<ShiftType>[7];
    private ShiftType currentPotentialShiftType;

    /// <summary>
    /// Tick sets this to wheelspinBaseFactor (0.8) while wheelspinTime, in seconds, is still
    /// positive, and to 1 afterwards. It multiplies acceleration and stays 0 until the first
    /// started Tick.
    /// </summary>
    private float wheelspinFactor;
    private float wheelspinBaseFactor = 0.8f;
    private float wheelspinTime = 0;

    // power
    private float currentPower = 0;

    private bool isShifting = false;
    private float shiftTime = 0;
    /// <summary>
    /// After a graded shift, Tick eases shiftFactor linearly from shiftFactorBase back to 1 over
    /// shiftFactorTime seconds. It counts shiftFactorCurrentTime down only on frames outside the
    /// shift delay.
    /// </summary>
    private float shiftFactor = 1f;
    private float shiftFactorBase;
    private float shiftFactorTime = 0;
    private float shiftFactorCurrentTime = 0;

    /// <summary>
    /// Stays true until the launch shift completes, so SetShiftFactor ignores the launch grade.
    /// </summary>
    private bool firstShift = true;

    /// <summary>
    /// Set to the grade of each successful ShiftUp; nothing here clears it.
    /// </summary>
    public System.Nullable<ShiftType>  shiftToDisplay = null;

    public float powerMultiplier = 1f;

    // public
    public bool isPlayer;
    public bool loggingEnabled = true; // debug log
    private bool initialized;

    public Transform parent;
    public Transform positionOffset;

    private CarModel model;
    public VesselModel jet;

    public CarAudio carAudio;
    
    private AI ai;

	public StartParticleSequence[] particlesForTier;
	public StartParticleSequence jetSkiParticles;
	public GameObject jetSki;
	public GameObject boat;

    public int tier = 1;

    // nitro
    public ParticleSystem nitroParticles;

    // rev
    private float revPower = 0;

    private Transform tf;

    private bool revPowerCompressionEnabled = true;
    /// <summary>
    /// Linear squeeze of the range [start, end] onto [start, target]. factor is the slope and goes
    /// stale unless Refresh runs after the fields change.
    /// </summary>
    public class PowerCompressionVals
    {
        public PowerCompressionVals(float start, float end, float target) {
            this.start = start;
            this.end = end;
            this.target = target;
            Refresh();
        }

        public PowerCompressionVals() {
        }

        public void Refresh() {
            // With 450, 1300, 700: (700 - 450) / (1300 - 450) = 250 / 850 ≈ 0.294.
            factor = (target - start) / (end - start);
        }

        public float start;
        public float end;
        public float target;
        public float factor;
    }
    /// <summary>
    /// Replaced by GameData.instance.revPowerCompression in Setup.
    /// </summary>
    private PowerCompressionVals revPowerCompression = new PowerCompressionVals(450, 1300, 700);

    /// <summary>
    /// Ceiling of the above-perfect acceleration ramp in the gear just below the top index; Setup
    /// overwrites it from GameData.
    /// </summary>
    private float maxOverAccFactor = 0.5f;

	/// <summary>
	/// Set in Awake; when true, nitro particles are neither played nor recoloured.
	/// </summary>
	private bool weakHardwareMode = false;
    // get / set

    public float Speed {
        get {
            return speed;
        }
        set {
            this.speed = value;
        }
    }
    
    /// <summary>
    /// Truncates toward zero, so 57.9 shows as 57.
    /// </summary>
    public int DisplaySpeed {
        get {
            return (int)speed;
        }
    }

    public float RPM {
        get {
            return rpm;
        }
    }

    /// <summary>
    /// Cap of the current gear, not the maxRPM field.
    /// </summary>
    public float MaxRPM {
        get {
            return GetCurrentGearData().maxRPM;
        }
    }

    public int GearNum {
        get {
            return currentGearIndex;
        }
    }

    /// <summary>
    /// Highest valid index, e.g. 6 for a seven-entry table, because gear 0 counts toward the
    /// length.
    /// </summary>
    public int MaxGear {
        get {
            return gears.Length - 1;
        }
    }

    public ShiftType CurrentPotentialShiftType {
        get {
            return currentPotentialShiftType;
        }
    }


    public bool HasNitro {
        get {
            return NitroMaxTime > 0;
        }
    }

    public bool NitroOn {
        get;
        private set;
    }

    public float NitroMaxTime {
        get;
        private set;
    }

    public float NitroCurrentTime {
        get;
        private set;
    }

    public bool HasWheelspin {
        get {
            return wheelspinTime > 0;
        }
    }

    public bool IsShifting {
        get {
            return isShifting;
        }
    }

    // sampling

    float ISampleValueFloat.SampleValue() {
        // Samplers get the current rpm-band acceleration factor during the race and 0 before it.
        if (started) {
            return GetAccelerationFactor(GearNum);
        }
        return 0;
    }

    bool ISampleValueBool.SampleValue() {
        return NitroOn;
    }

    // methods

    private void Awake() {
        Init();
		weakHardwareMode = !Device.IsHardwareDecent();
    }

    private void Init() {
        if (!initialized) {
            tf = transform;

            initialized = true;
        }
    }

    public void Setup(StatGroup stats, string modelId) {
        Setup(stats, modelId, 1);
    }

    public void Setup(StatGroup stats, string modelId, float powerMultiplier) {
        this.stats = stats;
        // Discards any recorded grades. The array is sized from the current table, which a later
        // SetupEngine call resizes and clears again.
        this.gearShifts = new ShiftType?[gears.Length];

        if (loggingEnabled) {
            this.Log(this.GetTag() + "Speed = " + speed);
        }

        NitroMaxTime = stats.nitroTime;
        // The nitro tank starts full; nothing in this class refills it later.
        NitroCurrentTime = NitroMaxTime;

        this.powerMultiplier = powerMultiplier;
        
        if (!string.IsNullOrEmpty(modelId)) {
            SpawnModel(modelId);
        } else {
            if (loggingEnabled) {
                this.Log(this.GetTag() + "Model id empty!");
            }
        }
        
        revPowerCompression = GameData.instance.revPowerCompression;
        revPowerCompression.Refresh();
        
        revPower = stats.power;
        // Powers at or below start pass unchanged; above it they are clamped to end and squeezed.
        // With 450, 1300, 700, power 1000 gives (1000 - 450) × 0.294 + 450 ≈ 612, and any power
        // from 1300 up gives 700.
        if (revPowerCompressionEnabled && revPower > revPowerCompression.start) {
            revPower = (Mathf.Clamp(revPower, revPowerCompression.start, revPowerCompression.end) - revPowerCompression.start) * revPowerCompression.factor + revPowerCompression.start;
        }

        maxOverAccFactor = GameData.instance.accelFactorLateStart;
    }
    
    public void SetupAudio(int nitroLevel) {
        this.carAudio.Init(nitroLevel);
    }

    public void SetupEngine(EngineProfile engineProfile) {
        // Resizing keeps the CarGear objects at surviving indexes and leaves added slots null for
        // the loop to create. Shrinking drops the higher gears.
        System.Array.Resize(ref gears, engineProfile.GearCount);
        for (int i = 0; i < engineProfile.GearCount; i++) {
            var gear = engineProfile.gearData[i];
            if (gears[i] == null) {
                gears[i] = new CarGear();
            }
            gears[i].SetData(gear);
        }
        
        // Old grades are dropped because gear indexes may no longer line up.
        gearShifts = new ShiftType?[gears.Length];
    }

    private void SpawnModel(string modelId) {
        model = CarModel.Spawn(modelId);
        if (model) {
            model.transform.parent = parent;
            model.transform.ResetLocal();
            // The local transform is zeroed under parent first, then the model is turned 90
            // degrees about Z.
            model.transform.localEulerAngles = new Vector3(0, 0, 90);

            VesselController vc = model.GetComponent<VesselController>();
            if (vc) {
                vc.model = this;
            }
        } else {
            if (loggingEnabled) {
                this.Log(this.GetTag() + "Couldn't spawn model with id '" + modelId + "'!");
            }
        }
    }
    
    public void SetupModel(int mapTier, int carTier) {
        if (model) {
            model.Setup();
            model.SetForRace(mapTier);
            model.SetPlate(this.tier);
        }
    }
    
    public void SetupModel(CarColorPreset colorPreset, string decalId, int mapTier, int carTier, Color decalColor) {
        if (model) {
            model.Setup(colorPreset, decalId, true);
            model.SetForRace(mapTier);
            model.SetPlate(carTier);
            model.SetDecalColor(decalColor);
            model.GetComponent<VesselModel>().parent = this;
        }
    }

    public void SetupModelPartGroups(string carId, string id) {
        if (model) {
            model.SetExtraPartGroup(carId, id);
        }
    }

    public void SetupForPolice() {
        if (carAudio) {
            carAudio.SpawnSiren();
        }
    }

    public void SetupForAI() {
        ai = gameObject.AddComponent<AI>();
        if (ai) {
            ai.Init();
        }
    }

    public void SetPosition(float pos) {
        // Moves only local X. tf comes from Init, so this needs Awake to have run.
        tf.SetLocalPositionX(pos);
    }

    // racing

    public void RevvingStarted() {
        if (ai) {
            ai.StartedRevving();
        }
    }

    public void RaceStarted() {
		if (particlesForTier != null) {
			// tier is a 1-based index into particlesForTier; Daily races and tier 0 get no start
			// particles.
			if (Race.current.RaceVariant != RaceVariant.Daily && tier > 0) {
				particlesForTier [tier - 1].ActiveParticles ();
			}
        }
		if (jetSkiParticles != null) {
			if (jetSkiParticles.gameObject.activeSelf) {
				jetSkiParticles.ActiveParticles();
			}
		} 
        started = true;

        if (ai) {
            ai.RaceStarted();
        }
        
        // Seconds of wheelspin grow with power and shrink with weight times grip. For example,
        // power 300, weight 1500 and grip 100 give 300 / 150000 × 100000 = 200, before the
        // launch-rpm scaling and the doubling below.
        wheelspinTime = stats.power / ((float)stats.weight * stats.grip) * 100000;

        CarGear currentGear = gears[currentGearIndex];
        wheelspinTime *= Helper.GetInwardTaperedValue(rpm, currentGear.minRPM, currentGear.perfectRPM, currentGear.perfectMaxRPM, currentGear.maxRPM, 0.5f);

        wheelspinTime *= 2;

        // The launch is graded like a shift from gear 0, using the band last set from revving rpm,
        // and is recorded in gearShifts[0]. Because firstShift is still true no shift factor is
        // applied, but the gearbox delay still starts.
        ShiftUp(); // first shift to set power and rpm and speed etc.
        // Set after ShiftUp, so the launch rpm came from the speed before launch and was floored
        // at baseRPM.
        speed = 2;

        if (carAudio) {
            carAudio.PlayWheelspin2();
        }

        if (model) {
            model.AnimateForStart();
        }

        if (loggingEnabled) {
            this.Log(this.GetTag() + "Race started! Wheelspin time: " + wheelspinTime);
        }
    }

    public void Tick(float deltaTime) {
        // Time.time drives the phase of the wheelspin rpm wobble.
        Tick(deltaTime, Time.time);
    }

    public void Tick(float deltaTime, float totalTime) {
        if (started) {
            if (NitroOn) {
                // Nitro drains by frame time and switches itself off at zero.
                NitroCurrentTime -= deltaTime;
                if (NitroCurrentTime <= 0) {
                    EndNitro();
                }
            }

            if (wheelspinTime > 0) {
                wheelspinFactor = wheelspinBaseFactor;
                wheelspinTime -= deltaTime;
            } else {
                wheelspinFactor = 1f;
            }

            // While shiftTime is above 0 the gearbox delay is still running, so speed and rpm are
            // held until it runs out.
            if (shiftTime <= 0) {
                if (isShifting) {
                    FinishedShift();
                }

                if (shiftFactorCurrentTime > 0) {
                    // For example, a Perfect shift (1.2 over 2 s) gives 1.2 at first, 1.1 after 1
                    // s and 1 once the timer ends.
                    shiftFactor = Mathf.Lerp(1, shiftFactorBase, shiftFactorCurrentTime / shiftFactorTime);
                    shiftFactorCurrentTime -= deltaTime;
                } else {
                    shiftFactor = 1f;
                }
                
                // calculate rpm
                if (wheelspinTime > 0) {
                    // During wheelspin, rpm wobbles ±300 around the speed-derived value at 20
                    // radians per second of totalTime.
                    rpm = GetRPMFromSpeed() + Mathf.Sin(totalTime * 20) * 300;
                } else {
                    rpm = GetRPMFromSpeed();
                }

                // acceleration
                speed += GetCurrentAcceleration() * deltaTime;
            } else { // shifting
                shiftTime -= deltaTime;
            }

            CarGear currentGear = gears[currentGearIndex];
            if (speed > currentGear.maxSpeed) {
                // Soft cap: speed above the gear's maxSpeed loses deltaTime × 5 of its excess per
                // frame (10% at 0.02 s) rather than being clipped.
                speed = Mathf.Lerp(speed, currentGear.maxSpeed, deltaTime * 5);
            }

            // car model wheels
            if (model) {
                model.RotateWheels(speed * deltaTime * 100, wheelspinTime > 0);
            }
        } else {
            // Before the race only rpm changes; speed stays as it is.
            if (throttle) {
                RevUp(deltaTime);
            } else {
                RevDown(deltaTime);
            }
        }

        {
            if (ai) {
                ai.Tick(deltaTime);
            }

            if (carAudio) {
                carAudio.SetRPM(RPM);
            }
        }
        if (model) {
            model.SetEnvSpeed(this.Speed);
        }
        if (jet) {
            jet.SetEnvSpeed(this.Speed);
        }

        // Runs every tick, pre-race revving included, so the launch grade reflects the rpm at the
        // moment RaceStarted is called.
        RefreshPotentialShiftType();
    }

    public bool ShiftUp() {
        return ShiftUp(currentPotentialShiftType);
    }

    private bool ShiftUp(ShiftType type) {
        // In top gear nothing is graded or recorded, and false is returned.
        if (currentGearIndex < gears.Length - 1) {
            switch (type) {
                case ShiftType.Perfect: {
                    if (loggingEnabled) {
                        this.Log(this.GetTag() + "Shifted perfectly!");
                    }
                    // Perfect multiplies acceleration by 1.2, easing back to 1 over 2 s; the early
                    // and late grades below slow the car instead.
                    this.SetShiftFactor(1.2f, 2);

                    if (isPlayer) {
                        if (currentGearIndex == 0) {
                            AchievementManager.Instance.AddIdealStart();
                        } else {
                            AchievementManager.Instance.AddIdealShift();
                        }
                    }
                    break;
                }
                case ShiftType.Good: {
                    if (loggingEnabled) {
                        this.Log(this.GetTag() + "Shifted just fine!");
                    }
                    // Good leaves the shift factor untouched, so any decay still running from a
                    // previous shift carries on.
                    break;
                }
                case ShiftType.Early1:
                case ShiftType.Early2:
                case ShiftType.Early3: {
                    if (loggingEnabled) {
                        this.Log(this.GetTag() + "Shifted too early!");
                    }
                    this.SetShiftFactor(0.8f, 2);

                    break;
                }
                case ShiftType.VeryEarly: {
                    if (loggingEnabled) {
                        this.Log(this.GetTag() + "Shifted way too early!");
                    }
                    this.SetShiftFactor(0.6f, 3);

                    break;
                }
                case ShiftType.Late: {
                    if (loggingEnabled) {
                        this.Log(this.GetTag() + "Didn't shift early enough!");
                    }
                    this.SetShiftFactor(0.7f, 2.5f);

                    break;
                }
            }

            // A start or shift of any other grade breaks the player's matching "in a row" streak.
            if (isPlayer && type != ShiftType.Perfect) {
                if (currentGearIndex == 0) {
                    AchievementManager.Instance.ResetStartStreak();
                } else {
                    AchievementManager.Instance.ResetShiftStreak();
                }
            }

            this.shiftToDisplay = type;
            // Recorded at the old index before incrementing, overwriting any Late set by
            // RefreshPotentialShiftType.
            this.gearShifts[currentGearIndex] = type;

            currentGearIndex++;
            // rpm is recomputed for the new gear from the current speed and floored at baseRPM.
            rpm = GetRPMFromSpeed();
            if (rpm < baseRPM) {
                rpm = baseRPM;
            }
            // The shift delay in seconds is stats.gearbox / 1000, e.g. 300 gives 0.3 s.
            shiftTime = stats.gearbox / 1000f;
            isShifting = true;
            firstShift = false;

            if (isPlayer) {
                if (carAudio) {
                    carAudio.PlayGearShift();
                }
            }
            
			if (model) {
				model.AnimateForGearShift();
			}

            return true;
        } 
        return false;
    }

    public void ShiftDown() {
        // Only the index changes; rpm is re-derived from speed on the next Tick outside a shift
        // delay.
        if (currentGearIndex > 0) {
            currentGearIndex--;
        }
    }

    private void FinishedShift() {
        shiftTime = 0;
        isShifting = false;

        if (carAudio) {
            carAudio.PlayExhaust();
        }
    }

    private void SetShiftFactor(float factor, float time) {
        if (!firstShift) {
            shiftFactor = factor;
            shiftFactorBase = factor;
            shiftFactorCurrentTime = time;
            shiftFactorTime = shiftFactorCurrentTime;
        }
    }

    private void RevUp(float deltaTime) {
        // Gear 0 divides as gear 1 to avoid dividing by zero.
        float gearNumC = GearNum == 0 ? 1 : GearNum;
        float mulRPM = (maxRPM - rpm) / maxRPM;

        float maxGainPerSec = 1.3f;

        // The gain per 1/60 s tapers as rpm nears maxRPM. For example, revPower 600 in gear 0 at
        // 1000 rpm gives 600 × (7000 / 8000) × 1.3 ≈ 683.
        rpm += (revPower / (gearNumC) * mulRPM * maxGainPerSec * (deltaTime * 60) ) ;
        // Clamped to the current gear's cap, so revving can reach it but not pass it.
        rpm = Mathf.Clamp(rpm, 0, (float)gears[GearNum].maxRPM);

		if (model) {
			model.AnimateForRevUp(rpm / MaxRPM);
		}
    }

    private void RevDown(float deltaTime) {
        // Falls by revPower / 5 + 50 per 1/60 s, e.g. 170 for revPower 600, stopping at 0.
        rpm -= ((revPower / 5 + 50) * (deltaTime * 60));
        if (rpm < 0) {
            rpm = 0;
        }

		if (model) {
			model.AnimateForRevDown(rpm / MaxRPM);
		}
    }

    public void SetThrottle(bool throttle) {
        this.throttle = throttle;
    }

    public void StartNitro() {
        NitroOn = true;

        if (carAudio) {
            carAudio.StartNitro();
        }

        if (model) {
            model.NitroEnabled();
        }

        if (nitroParticles && !weakHardwareMode) {
            nitroParticles.Play();
        }
    }

    public void EndNitro() {
        NitroOn = false;

        if (model) {
            model.NitroDisabled();
        }

        if (nitroParticles && !weakHardwareMode) {
			// The particles are not stopped; only their start alpha drops to 0.12, so newly
			// emitted ones are faint.
			Color col = nitroParticles.startColor;
			col.a = 0.12f;
			nitroParticles.startColor = col;
        }
    }

    private float GetCurrentAcceleration() {
        float value = GearNum == 0 ? 1 : GearNum;
        // The per-gear multiplier falls with gear, from 1.5 in gear 0 to 0.3 for gear 6 and above.
        switch (GearNum) {
            case 0: { value = 1.5f; break; }
            case 1: { value = 1.3f; break; }
            case 2: { value = 1.1f; break; }
            case 3: { value = 1.0f; break; }
            case 4: { value = 0.7f; break; }
            case 5: { value = 0.5f; break; }
            default: { value = 0.3f; break; }
        }
        
        // Stored for the debug display.
        currentPower = stats.power;
        if (NitroOn) {
            currentPower += stats.nitroPower;
        }
        // For example, power 300, weight 1500 and gear 1 (1.3), with every other factor at 1, give
        // 300 / 1500 × 130 × 1.3 = 33.8 speed per second.
        return currentPower / stats.weight * GetAccelerationFactor(GearNum) * shiftFactor * wheelspinFactor * 130 * value * powerMultiplier;
    }

    public float GetAccelerationFactor(int gearNum) {
        
        float highRpmFactor = 0.7f;
        float overshootFactor = 0.1f;
        
        // Gear data comes from the current gear; gearNum only selects the top-end ceiling below.
        CarGear gear = gears[currentGearIndex];
        if (rpm < gear.goodRPM) {
            // acceleration between min and good rpm
			float upFactor = (speed < gear.minSpeed) ? 0.5f : highRpmFactor;
            // With progress p from minRPM to goodRPM, the result is p × (1 - upFactor) + upFactor.
            // upFactor is 0.5 while speed is under the gear's minSpeed and 0.7 otherwise, so p =
            // 0.5 gives 0.75 or 0.85.
            return Helper.ProgressWithinBoundsClamped(rpm, gear.minRPM, gear.goodRPM) * (1 - upFactor) + upFactor;
        }

        if (rpm < gear.perfectMaxRPM) {
            // full acceleration
            return 1;
        }
        
        // slowly decrease acceleration to pure revving between perfect max rpm and max rpm
        float tmp = Helper.ProgressWithinBoundsClamped(rpm, gear.perfectMaxRPM, gear.maxRPM);
        float maxProgress = ((!(gearNum == MaxGear - 1)) ? 1f : maxOverAccFactor);
        // Above perfectMaxRPM the factor falls from maxProgress to 0.1 at maxRPM; midway, with
        // maxProgress 1, it is 0.5 × 0.9 + 0.1 = 0.55. Only gearNum == MaxGear - 1 uses
        // maxOverAccFactor as the ceiling.
        return (1 - tmp) * (maxProgress - overshootFactor) + overshootFactor;
    }
    
    private float GetRPMFromSpeed() {
        CarGear gear = gears[currentGearIndex];
        // Linear in the clamped speed progress p: p = 0.5 with minRPM 1000 and maxRPM 7000 gives
        // 4000.
        return (Helper.ProgressWithinBoundsClamped(speed, gear.minSpeed, gear.maxSpeed) * (gear.maxRPM - gear.minRPM) + gear.minRPM);
    }

    public CarGear GetCurrentGearData() {
        return gears[currentGearIndex];
    }

    // shift type checks

    public bool HadPerfectStart() {
        return (gearShifts[0].HasValue && gearShifts[0].Value == ShiftType.Perfect);
    }

    public int GetEarlyShiftCount() {
        int count = 0;
        // Skips the launch at index 0 and stops at the first ungraded gear.
        for (int i = 1; i < gearShifts.Length; i++) {
            if (!(gearShifts[i].HasValue)) {
                break;
            }

            // Counts every grade other than Perfect and Late, so Good shifts count as early too.
            if (gearShifts[i].Value != ShiftType.Perfect && gearShifts[i].Value != ShiftType.Late) {
                count++;
            }
        }

        return count;
    }

    public int GetPerfectShiftCount() {
        int count = 0;
        for (int i = 1; i < gearShifts.Length; i++) {
            if (!(gearShifts[i].HasValue)) {
                break;
            }

            if (gearShifts[i].Value == ShiftType.Perfect) {
                count++;
            }
        }

        return count;
    }

    public int GetLateShiftCount() {
        int count = 0;
        for (int i = 1; i < gearShifts.Length; i++) {
            if (!(gearShifts[i].HasValue)) {
                break;
            }

            if (gearShifts[i].Value == ShiftType.Late) {
                count++;
            }
        }

        return count;
    }

    public bool HadPerfectRun() {
        bool good = true;
            // Includes the launch, and returns true when no grades are recorded yet.
            for (int i = 0; i < gearShifts.Length; i++) {
                if (!(gearShifts[i].HasValue)) {
                    break;
                }

            if (gearShifts[i].Value != ShiftType.Perfect) { // early or late shift
                    good = false;
                }
            }
        return good;
    }

    public int[] GetPerfectShiftRPMs() {
        int[] rpms = new int[gears.Length];
        for (int i = 0; i < gears.Length; i++) {
			// 90% of the way through the perfect band, e.g. a band from 5000 to 6000 gives 5900.
			rpms[i] = Mathf.RoundToInt(Mathf.Lerp(gears[i].perfectRPM, gears[i].perfectMaxRPM, 0.9f));
        }
        return rpms;
    }

    private void RefreshPotentialShiftType() {
        CarGear gear = gears[currentGearIndex];
        // Bands climb with rpm in enum order, and the early range is split into thirds. For
        // example, earlyRPM 2000 and goodRPM 5000 give Early1 below 2990, Early2 below 3980 and
        // Early3 below 5000.
        if (rpm < gear.earlyRPM) {
            currentPotentialShiftType = ShiftType.VeryEarly;
        } else if (rpm < Mathf.Lerp(gear.earlyRPM, gear.goodRPM, 0.33f)) {
            currentPotentialShiftType = ShiftType.Early1;
        } else if (rpm < Mathf.Lerp(gear.earlyRPM, gear.goodRPM, 0.66f)) {
            currentPotentialShiftType = ShiftType.Early2;
        } else if (rpm < gear.goodRPM) {
            currentPotentialShiftType = ShiftType.Early3;
        } else if (rpm < gear.perfectRPM) {
            currentPotentialShiftType = ShiftType.Good;
        } else if (rpm < gear.perfectMaxRPM) {
            currentPotentialShiftType = ShiftType.Perfect;
        } else {
            currentPotentialShiftType = ShiftType.Late;
        }

        if (currentPotentialShiftType == ShiftType.Late) {
            // Reaching the Late band records Late for the current gear at once. Over-revving
            // therefore counts even in a gear never shifted out of, such as top gear, or gear 0
            // during pre-race revving.
            gearShifts[currentGearIndex] = currentPotentialShiftType;
        }
    }

    // debug

    public void DebugSetGearToMax() {
        // Jumps the index without grading, recording or a shift delay.
        currentGearIndex = MaxGear;
    }

    public void DebugSetPerfectStartRPM() {
        // Regrades at once so the next ShiftUp sees this rpm's band.
        rpm = GetPerfectShiftRPMs()[0];
        RefreshPotentialShiftType();
    }

    private string GetTag() {
        return "[Car/" + gameObject.name + "] ";
    }

    public void DrawDebugButtons(int startRow, int startColumn) {
        GUIGrid.Box(startRow, startColumn, "Spd:\n" + Speed);

        // wheelspinFactor is 0 only before the first started Tick, so the spin box appears once
        // racing begins.
        if (this.wheelspinFactor > 0) {
            GUIGrid.Box(startRow, startColumn + 1, "Spin:\n" + wheelspinTime.ToString("f2"));
        }
        GUIGrid.Box(startRow, startColumn + 2, "RPM:\n" + RPM.ToString("f2"));
        GUIGrid.Box(startRow, startColumn + 3, "Accel factor:\n" + GetAccelerationFactor(GearNum).ToString("f2"));
        GUIGrid.Box(startRow, startColumn + 4, "Power:\n" + this.currentPower.ToString("f2"));
    }
}
