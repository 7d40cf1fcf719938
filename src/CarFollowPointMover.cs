/*
 * Nudges a follow point along its local Z whenever the watched car's gear number changes. Update
 * detects the change and restarts a DOTween that runs from 0 to 1 over shiftTime. AnimShift maps
 * that progress through shiftCurve and shiftAmplitude onto an offset from the point's starting Z.
 */
using UnityEngine;
using DG.Tweening;

public class CarFollowPointMover : MonoBehaviour {
    public Car car;
    private int lastGear = 0;

    public Transform point;
    public float shiftTime = 0.5f;
    public float shiftAmplitude = 1f;
    public float shiftSpeed = 1f;

    public AnimationCurve shiftCurve;
    private Tweener shiftTween;
    private float lastFrameVal;

    private Vector3 initialPointPosition;

    // methods
    private void Start() {
        if (!car) {
            car = GetComponent<Car>();
        }

        initialPointPosition = point.localPosition;
    }
    private void Update() {
        // Any gear change triggers it, including the launch shift out of gear 0 and ShiftDown.
        if (car && lastGear != car.GearNum) {
            AnimateForGearShift();
            lastGear = car.GearNum;
        }
    }

    private void AnimateForGearShift() {
        // A running tween is killed first so only one tween drives the point.
        if (shiftTween != null && shiftTween.IsActive()) {
            shiftTween.Kill();
        }

        shiftTween = DOTween.To(AnimShift, 0f, 1f, shiftTime);
    }

    private void AnimShift(float progress) {
        float val = shiftCurve.Evaluate(progress);
        float valFinal = val * shiftAmplitude;

        // Smoothed toward the previous frame's offset, so the point lags the curve. lastFrameVal
        // carries across tweens, so a restart continues from the current offset, and the point
        // stays wherever the last frame left it.
        valFinal = Mathf.Lerp(lastFrameVal, valFinal, Time.deltaTime * shiftSpeed);

        lastFrameVal = valFinal;

        point.SetLocalPositionZ(initialPointPosition.z + valFinal);
    }
}
