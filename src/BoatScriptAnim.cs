/*
 * Adds animator control to the wave bobbing. On start the driver and jet-ski animators are frozen
 * and then resumed after animationOffset seconds. Daily race variants get faster, smaller wave
 * shaking. Once the vessel has positive speed, a start trigger fires and the speed is passed to
 * the animators every frame.
 */
using UnityEngine;

public class BoatScriptAnim : BoatScripts
{
    private System.Collections.IEnumerator AnimOffset()
    {
        // Runs as a coroutine that Start launches by name, so the animators stay at speed zero
        // until this delay ends.
        yield return new WaitForSeconds(this.animationOffset);
        this.driverAnimator.speed = 1f;
        this.jetSkiAnimator.speed = 1f;
    }

    protected override void Start()
    {
        base.Start();
        if (Race.current.RaceVariant == RaceVariant.Daily)
        {
            this._ShakeWindspeed = 6f;
            this._Amplitude = 0.05f;
        }
        this.driverAnimator.speed = 0f;
        this.jetSkiAnimator.speed = 0f;
        base.StartCoroutine("AnimOffset");
    }

    protected override void Update()
    {
        // Once animStarted is set, the base Update is skipped, so the boat keeps its last wave
        // height and tilt.
        if (!this.animStarted)
        {
            base.Update();
        }
        if (this.vessel.Speed > 0f)
        {
            if (!this.animStarted)
            {
                // Whether the jet-ski object is active decides which animators get the trigger and
                // speed; when it is inactive, the single anim gets them.
                if (this.jetSkiAnimator.gameObject.activeSelf)
                {
                    this.jetSkiAnimator.SetTrigger(BoatScriptAnim.startTrigerNme);
                    this.driverAnimator.SetTrigger(BoatScriptAnim.startTrigerNme);
                }
                else
                {
                    this.anim.SetTrigger(BoatScriptAnim.startTrigerNme);
                }
                this.animStarted = true;
            }
            if (this.jetSkiAnimator.gameObject.activeSelf)
            {
                this.jetSkiAnimator.SetFloat(BoatScriptAnim.boatSpeedValue, this.vessel.Speed);
                this.driverAnimator.SetFloat(BoatScriptAnim.boatSpeedValue, this.vessel.Speed);
                return;
            }
            this.anim.SetFloat(BoatScriptAnim.boatSpeedValue, this.vessel.Speed);
        }
    }

    private bool animStarted;

    public float animationOffset;

    public Animator anim;

    public Animator jetSkiAnimator;

    public Animator driverAnimator;

    public Car vessel;

    private static string startTrigerNme = "StartAnim";

    private static string boatSpeedValue = "BoatSpeed";
}
