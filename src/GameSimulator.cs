/*
 * Runs drag-race simulations without a visible race: each run rebuilds a fresh Car under this
 * object, ticks it at a fixed step and integrates its distance until it crosses the track length,
 * giving the finish time in milliseconds. FindBestEngineMult searches upward for the smallest
 * power fraction that beats a target time, and FindUpgrades tries upgrade combinations for times
 * near a target. All runs share raceTime, lastFrameRaceTime, simRacer and simCar, which ResetSim
 * reinitialises at the start of each simulation. Setup sets track distance, rating and boost
 * before simulating.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSimulator : MonoBehaviour {
    public RaceControl.TrackVariant currentTrackVariant = new RaceControl.TrackVariant();
    public CarParams carParams;
    public Car simCar;
    public float tickDelta = 0.0166f;
    public int targetTime = 15400;
    public int raceRating = 197;

    private float lastFrameRaceTime;
    private float raceTime;
    private RaceControl.Racer simRacer;

    public bool usesBoost;

    void Awake() {
        Global.Init();
    }

    void Start() {
        Global.LateInit();
    }

    public void Setup(CarParams carParams, float distance = 0.25f, int raceRating = -1, bool usesBoost = false) {
        this.raceRating = raceRating;
        currentTrackVariant.distance = distance;
        this.carParams = carParams;
        this.usesBoost = usesBoost;
    }

    public float FindBestEngineMult() {
        return FindBestEngineMult(targetTime);
    }

    /// <summary>Returns the least engine mult (0-1), meaning the worst performace, for a car to pass a time trial</summary>
    public float FindBestEngineMult(int targetTime) {
        // Steps the multiplier up from 0.1 by 0.01 until a run finishes strictly under targetTime,
        // trying at most 190 values; if none succeeds the result is 2.0 (0.1 plus 190 steps).
        // Example: success on the sixth try returns 0.15.
        int lastTimeResult = targetTime + 1;
        int maxIteration = 190;
        float currentEngineMult = 0.1f;
        for (int i = 0; i < maxIteration; i++) {
            lastTimeResult = SimulateCompletionTime(currentEngineMult);
            if (lastTimeResult < targetTime) {
                break;
            } else {
                currentEngineMult += 0.01f;
            }
        }
        // Rounding to two decimals removes drift from the repeated float additions, so 0.1499999
        // becomes 0.15.
        return Mathf.Round(currentEngineMult * 100) / 100f;
    }

    public int SimulateCompletionTime(float engineMult) {
        ResetSim();

        // powerMult combines the rating-based multiplier, skipped when raceRating is -1, with the
        // mechanic boost multiplier.
        float powerMult = 1f;
        if (raceRating != -1) {
            powerMult *= GameUtils.GetPowerMultiplier(carParams.Rating, raceRating);
        }
        if (usesBoost) {
            powerMult *= GameData.instance.mechanic.helpPowerMultiplier;
        }

        CarData carData = CarManager.Instance.GetCar(carParams.id);

        // GetStats lowers power by the engineMult fraction, the engine profile is taken at the
        // car's current engine upgrade level, and the start RPM is set to its perfect value before
        // the race starts.
        simCar.Setup(GetStats(carParams, engineMult), null, powerMult);
        simCar.SetupEngine(carData.GetEngineProfile(carParams.upgradeLevels.engine));
        simCar.SetupForAI();
        simCar.DebugSetPerfectStartRPM();

        simCar.RaceStarted();

        // failTime caps a run at 50 simulated seconds so a car that never reaches the distance
        // cannot loop forever; such runs report 30000 ms.
        float failTime = 0f;
        while (!simRacer.finished && failTime <= 50) {
            raceTime += tickDelta;
            simCar.Tick(tickDelta, raceTime);
            ProcessRacer(simRacer, tickDelta);

            lastFrameRaceTime = raceTime;
            failTime += tickDelta;
        }

        if (failTime >= 50) {
            return 30000;
        }

        return simRacer.time;
    }

    /// <summary>Finds all possible stats that meet a certain target time</summary>
    public UpgradeValGroup[] FindUpgrades(int targetTime, int maxDelta, int iterationLimit = -1) {
        int resultTime = 0;
        List<UpgradeValGroup> resultUpgradeVals = new List<UpgradeValGroup>();
        int bestUpgradeTotal = int.MaxValue;
        // 279936 is 6^7: seven upgrade slots, each with levels 0–5.
        int totalIterationLimit = 279936;

        int forLoopLimit = iterationLimit == -1 ? totalIterationLimit : Mathf.Clamp(iterationLimit, 0, totalIterationLimit);
        for (int i = 0; i < forLoopLimit; i++) {
            // Each index is read as a base-6 number whose digits, lowest first, give the slot
            // levels; for example i = 43 gives (1, 1, 1, 0, 0, 0, 0).
            UpgradeVals curValue = new UpgradeVals((i) % 6, (i / 6) % 6, (i / 36) % 6, (i / 216) % 6, (i / 1296) % 6, (i / 7776) % 6, (i / 46656) % 6);
            
            // This writes into the shared carParams, which keeps the last combination tried after
            // the search ends.
            carParams.SetUpgrades(curValue);
            resultTime = SimulateCompletionTime(1);
            // Only times strictly within maxDelta of the target count; among those, only
            // combinations with the smallest level total are kept, ties are collected, and a new
            // lower total clears the earlier ones.
            if (resultTime < targetTime + maxDelta && resultTime > targetTime - maxDelta) {
                int curValueTotal = curValue.GetTotal();
                if (curValueTotal < bestUpgradeTotal) {
                    bestUpgradeTotal = curValueTotal;
                    resultUpgradeVals.Clear();
                    resultUpgradeVals.Add(new UpgradeValGroup(curValue, resultTime));
                } else if (curValueTotal == bestUpgradeTotal) {
                    resultUpgradeVals.Add(new UpgradeValGroup(curValue, resultTime));
                }
            }
        }

        return resultUpgradeVals.ToArray();
    }

    /// <summary>
    /// Pairs one upgrade combination with the simulated time it produced.
    /// </summary>
    public class UpgradeValGroup
    {
        public UpgradeVals vals;
        public int time;

        public UpgradeValGroup(UpgradeVals vals, int time) {
            this.vals = vals;
            this.time = time;
        }

        public override string ToString() {
            return string.Format("[UpgradeValGroup: vals={0}, time={1}]", vals, time);
        }
    }

    private void ResetSim() {
        // A new Racer and car object are built for every run so no state carries over between
        // simulations.
        simRacer = new RaceControl.Racer();
        lastFrameRaceTime = 0;
        raceTime = 0;

        if (simCar) {
            Destroy(simCar.gameObject);
        }

        GameObject simCarGo = new GameObject("SimCar");
        simCarGo.transform.parent = transform;
        simCar = simCarGo.AddComponent<Car>();
        simCar.loggingEnabled = false;
        simRacer.car = simCar;
    }

    private void ProcessRacer(RaceControl.Racer racer, float deltaTime) {
        // Speed is treated as per hour, so dividing by 3600 gives distance per second; progress is
        // the covered fraction of the track.
        racer.distance += (racer.car.Speed / 3600f) * deltaTime;
        racer.progress = racer.distance / currentTrackVariant.distance;

        if (!racer.finished) {
            //Times to 60 and 100
            if (!racer.timeTo60.HasValue && racer.car.Speed > 60) {
                // Each mark is recorded once, in milliseconds; because of the else, the 100 mark
                // is not checked on the tick that records 60.
                racer.timeTo60 = (int)(raceTime * 1000);
            } else if (!racer.timeTo100.HasValue && racer.car.Speed > 100) {
                racer.timeTo100 = (int)(raceTime * 1000);
            }

            //Finish timing
            if (racer.distance >= currentTrackVariant.distance) {
                // The finish time is interpolated inside the crossing tick: the fraction returned
                // for the track distance between lastDistance and distance scales the tick's
                // duration and is added to the previous tick's time. Example: previous 10.0 s,
                // tick 0.0166 s, fraction 0.5 gives 10.0083 s, stored as 10008 ms.
                float interpolant = (Helper.ProgressWithinBounds(currentTrackVariant.distance, racer.lastDistance, racer.distance) * (raceTime - lastFrameRaceTime)) + lastFrameRaceTime;
                racer.time = (int)(interpolant * 1000);
                racer.finishSpeed = racer.car.Speed;
                racer.finished = true;
            }
        }
        racer.lastDistance = racer.distance;
    }

    public StatGroup GetStats(CarParams carParams, float engineMult) {
        CarData carData = CarManager.Instance.GetCar(carParams.id);
        StatGroup stats = carParams.Stats;
        // Power drops by the car data's base power times (1 − engineMult), truncated to an int:
        // base power 200 with engineMult 0.75 removes 50, and engineMult 1 removes nothing.
        int decreaseFinalPower = (int)(carData.stats.power * (1f - engineMult));
        stats.power -= decreaseFinalPower;
        return stats;
    }

    public void ForceRefreshStats() {
        carParams.Refresh();
    }
}
