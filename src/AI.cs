/*
 * Drives a Car without a player. Init takes the car's perfect shift RPMs once and scatters each
 * with a Gaussian random of spread skillRange. During the pre-start rev phase, CheckForThrottle
 * re-decides the throttle every 0.25 to 0.5 seconds and Tick applies that choice. After
 * RaceStarted, Tick shifts up past each gear's RPM and fires nitro in gear 1.
 */
using System;
using UnityEngine;

public class AI : MonoBehaviour
{
    public Car car;

    private int[] changeRPMs;

    private RaceControl.State raceState;

    private float skillRange;

    private bool revving;

    private bool started;

    private bool initialized;

    private bool isThrottling;

    public AI()
    {
    }

    private void Start()
    {
        this.Init();
    }

    public void Init()
    {
        if (!this.initialized)
        {
            if (!this.car)
            {
                this.car = (Car)base.GetComponent(typeof(Car));
            }
            // Each entry is replaced by a random value centred on the perfect RPM, so one AI
            // shifts a little early or late.
            this.changeRPMs = this.car.GetPerfectShiftRPMs();
            for (int i = 0; i < this.changeRPMs.Length; i++)
            {
                this.changeRPMs[i] = (int)Helper.GetGaussianRandom((float)this.changeRPMs[i], this.skillRange);
            }
            this.initialized = true;
        }
    }

    public void StartedRevving()
    {
        this.revving = true;
        // The first call sets isThrottling, then reschedules itself and keeps looping until
        // RaceStarted cancels it.
        this.CheckForThrottle();
    }

    public void RaceStarted()
    {
        this.revving = false;
        this.started = true;
        MonoBehExtensions.CancelInvoke(this, new MonoBehExtensions.Task(this.CheckForThrottle));
        this.car.DebugSetPerfectStartRPM();
    }

    public void Tick(float deltaTime)
    {
        if (this.revving)
        {
            this.car.SetThrottle(this.isThrottling);
        }
        else if (this.started)
        {
            if (this.car.RPM > this.changeRPMs[this.car.GearNum])
            {
                this.car.ShiftUp();
            }
            if (this.car.GearNum == 1 && !this.car.NitroOn && this.car.NitroCurrentTime > 0f)
            {
                this.car.StartNitro();
            }
        }
    }

    private void CheckForThrottle()
    {
        // Throttle is held only while RPM is under the first shift RPM, and the random 0.25 to 0.5
        // second recheck makes the revs rise and fall around it.
        this.isThrottling = this.car.RPM < (float)this.changeRPMs[0];
        MonoBehExtensions.Invoke(this, new MonoBehExtensions.Task(this.CheckForThrottle), UnityEngine.Random.Range(0.25f, 0.5f));
    }
}
