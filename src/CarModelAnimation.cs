/*
 * Animates a car body's pitch and bounce by summing offset values and writing them back through
 * CarModel. Init must run first: it adds the rev slot vals[0] and records the resting tilt and
 * height. Rev calls change vals[0] directly, while start, shift and nitro each append their own
 * slot, driven by a DOTween tween along their curve. Each LateUpdate adds the clamped sum to the
 * resting X tilt.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CarModelAnimation : MonoBehaviour
{
    public CarModel carModel;

    [System.Serializable]
    public class DataGroup
    {
        public AnimationCurve curve;
        public float time;
        public float amplitude;

        /// <summary>
        /// Curve value scaled by amplitude; a curve value of 0.5 with amplitude 4 gives 2.
        /// </summary>
        public float ValueAt(float progress)
        {
            return curve.Evaluate(progress) * amplitude;
        }
    }
    
    public DataGroup rev;
    public DataGroup revInteria;
    /// <summary>
    /// Tween easing vals[0] back to zero after revving stops; it is killed when revving resumes so
    /// it cannot overwrite the live value.
    /// </summary>
    private Tweener revInteriaTween;
    public DataGroup start;
    public DataGroup shift;
    public DataGroup nitro;
    public DataGroup bodyBobbing;

    private bool bobbingEnabled;

    private Vector3 initialBodyTilt;
    private Vector3 currentBodyTilt;
    private float initialY;
    private float currentY;
    public float tiltMax;

    private float lastRpm;

    private bool wasRevvingUp;

    /// <summary>
    /// Tilt offsets in degrees, summed every frame. Index 0 is the rev channel; later entries come
    /// from start, shift and nitro tweens and are never removed.
    /// </summary>
    private List<float> vals = new List<float>();

    public void Init(CarModel carModel)
    {
        vals.Add(0f);
        this.carModel = carModel;
        this.initialBodyTilt = this.currentBodyTilt = carModel.bodyGroup.localEulerAngles;
        this.initialY = carModel.bodyGroup.localPosition.y;
    }

    /// <summary>
    /// Moves the rev slot toward the curve value with a lerp factor of deltaTime times 4. At 60 fps
    /// that is about 0.067, closing roughly 7% of the gap each frame.
    /// </summary>
    public void SetForRevUp(float rpmProgress)
    {
        if (!wasRevvingUp && revInteriaTween != null && revInteriaTween.IsActive())
        {
            revInteriaTween.Kill();
        }

        vals[0] = Mathf.Lerp(vals[0], rev.ValueAt(rpmProgress), Time.deltaTime * 4f);
        wasRevvingUp = true;
    }

    /// <summary>
    /// Acts only on the first call after revving up. It starts one tween that eases vals[0] to zero
    /// over revInteria.time, using revInteria.curve as the easing.
    /// </summary>
    public void SetForRevDown(float rpmProgress)
    {
        if (wasRevvingUp)
        {
            if (revInteriaTween != null && revInteriaTween.IsActive())
            {
                revInteriaTween.Kill();
            }

            revInteriaTween = DOTween.To(x => { vals[0] = x; }, vals[0], 0f, revInteria.time).SetEase(revInteria.curve);
            wasRevvingUp = false;
        }
    }

    /// <summary>
    /// Each call adds a slot that follows start's curve from progress 0 to 1; the captured index
    /// keeps the tween writing to its own slot. The rev slot is also eased to zero over rev.time.
    /// </summary>
    public void SetForStart()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;
        DOTween.To(x => { vals[valIndex] = start.ValueAt(x); }, 0f, 1f, start.time);
        DOTween.To(x => { vals[0] = x; }, vals[0], 0f, rev.time).SetEase(Ease.InQuad);
    }

    public void SetForNitro()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;
        DOTween.To(x => { vals[valIndex] = nitro.ValueAt(x); }, 0f, 1f, nitro.time);
    }

    public void SetForShift()
    {
        vals.Add(0f);
        int valIndex = vals.Count - 1;
        DOTween.To(x => { vals[valIndex] = shift.ValueAt(x); }, 0f, 1f, shift.time);
    }

    /// <summary>
    /// Only X tilt changes; Y and Z stay at the values captured in Init.
    /// </summary>
    void LateUpdate()
    {
        currentBodyTilt.x = initialBodyTilt.x + TotalVal();
        carModel.TiltBody(currentBodyTilt);
    }

    /// <summary>
    /// Starts an endless restarting loop that moves the body height around its resting Y; the flag
    /// prevents duplicate loops.
    /// </summary>
    public void EnableBobbing()
    {
        if (!bobbingEnabled)
        {
            DOTween.To(x => { carModel.MoveBodyTo(initialY + bodyBobbing.ValueAt(x)); }, 0f, 1f, bodyBobbing.time)
                    .SetLoops(-1, LoopType.Restart);

            bobbingEnabled = true;
        }
    }

    /// <summary>
    /// The sum is clamped to plus or minus tiltMax: with tiltMax 5, slots of 3 and 4 give 5 rather
    /// than 7.
    /// </summary>
    float TotalVal()
    {
        float val = 0f;

        for (int i = 0; i < vals.Count; i++)
        {
            val += vals[i];
        }

        val = Mathf.Clamp(val, -tiltMax, tiltMax);

        return val;
    }
}
