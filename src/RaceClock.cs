/*
 * Drives the race dashboard from a Car on every frame. A needle eases toward the car's RPM, a
 * three-digit readout shows speed, and a circular shift bar marks the current gear's perfect shift
 * window with its middle segment. SetCar must run before the first Update, because Update reads
 * car without checking it. Each shift bar rebuild cuts the needle's easing rate to a quarter of
 * arrowSpeed, and Update eases it back up. A shift reported through car.shiftToDisplay is shown
 * once, and the field is then cleared.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RaceClock : MonoBehaviour
{
    public Transform arrow;
    public float arrowMinAngle;
    public float arrowMaxAngle;
    /// <summary>
    /// Signed span from the minimum to the maximum angle. RPM maps onto it linearly, so 0 RPM sits
    /// at arrowMinAngle and maxRPM at arrowMaxAngle.
    /// </summary>
    float angleSpread;
    public float arrowSpeed = 1;
    float currentArrowSpeed;

    public SpritableTextMeshPro gearDisplay;

    float maxRPM = 9000;
    float targetRPM;
    float currentRPM;

    Car car;

    public SpritableTextMeshPro[] speedDisplays;

    public CircularColoredBar shiftBar;
    int shiftBarGear;

    public ShiftDisplay shiftDisplay;

    public Color[] inactiveColors;
    public Color[] activeColors;
    public Color perfectColorFrom;
    public Color perfectColorTo;
    /// <summary>
    /// Colour of the outer shift bar segments. It starts fully transparent, AnimForShift sets it,
    /// and a tween fades it back to transparent.
    /// </summary>
    Color currentNonPerfectColor = new Color(0, 0, 0, 0);
    Color currentPerfectColor;

    public GameObject wheelspinGlow;
    bool wheelspinGlowEnabled;

    Tweener colorTween;
    Tweener arrowTrailTween;

    Vector3 initialGearDisplayPos;

    public Transform perfectPointPivot;
    public Transform perfectPoint;

    private void Awake()
    {
        angleSpread = arrowMaxAngle - arrowMinAngle;
        currentRPM = 0;
        targetRPM = 0;

        initialGearDisplayPos = gearDisplay.transform.localPosition;
    }

    float shiftOffset;

    public void SetCar(Car car)
    {
        this.car = car;
        // Tiers start at 1, so tier 1 reads index 0.
        shiftOffset = GameData.instance.shiftOffsets[car.tier - 1];

        RefreshShiftBar();

        gearDisplay.tmPro.SetText(car.GearNum == 0 ? "N" : car.GearNum.ToString());
    }

    public void RaceStarted()
    {
        UseArrowSpeed();
    }

    public void GearShifted()
    {
        var origDisplay = gearDisplay.transform;

        // The clone keeps the old gear text because the label is updated only after cloning. Over
        // 0.25 s the clone slides 40 units down and is destroyed, while the original jumps 40 up
        // and slides back into place with the new text.
        var copy = Instantiate(gearDisplay.gameObject);
        copy.transform.parent = transform;
        copy.transform.localPosition = origDisplay.localPosition;

        origDisplay.SetLocalPositionY(initialGearDisplayPos.y + 40);
        origDisplay.DOLocalMoveY(initialGearDisplayPos.y, 0.25f);
        copy.transform.DOLocalMoveY(initialGearDisplayPos.y - 40, 0.25f).OnComplete(() =>
        {
            if (copy)
            {
                Destroy(copy);
            }
        });


        gearDisplay.tmPro.SetText(car.GearNum == 0 ? "N" : car.GearNum.ToString());

        if (shiftBarGear != car.GearNum)
        {
            RefreshShiftBar();
        }
    }

    void Update()
    {
        targetRPM = car.RPM;
        if (useArrowSpeed)
        {
            // Each frame the needle covers a fraction deltaTime * currentArrowSpeed of the
            // remaining gap. At 60 fps with speed 6, a 3000 RPM gap shrinks by 10 percent, which
            // is 300 RPM.
            currentRPM = Mathf.Lerp(currentRPM, targetRPM, Time.deltaTime * currentArrowSpeed);
        }
        else
        {
            currentRPM = targetRPM;
        }

        // Like ForceRefreshArrow, this rotates the arrow about local Z by the angle value.
        arrow.SetLocalEulerZ(arrowMinAngle + currentRPM / maxRPM * angleSpread);

        currentArrowSpeed = Mathf.Lerp(currentArrowSpeed, arrowSpeed, Time.deltaTime * 2);

        SetSpeed(car.DisplaySpeed);

        // Top gear has nothing to shift to, so the lights are driven as VeryEarly and the middle
        // segment never turns solid.
        if (car.GearNum != car.MaxGear)
        {
            SetLights(car.CurrentPotentialShiftType);
        }
        else
        {
            SetLights(Car.ShiftType.VeryEarly);
        }

        if (car.shiftToDisplay != null)
        {
            var shiftType = car.shiftToDisplay.Value;

            ShowShiftText(shiftType);
            AnimForShift(shiftType);

            car.shiftToDisplay = null;
        }

        if (car.HasWheelspin)
        {
            // The flag starts the repeating invoke only when wheelspin begins and cancels it only
            // when wheelspin ends, instead of every frame.
            if (!wheelspinGlowEnabled)
            {
                this.InvokeRepeating(ToggleWheelspinGlow, 0.001f, 0.1f);
                wheelspinGlowEnabled = true;
            }
        }
        else
        {
            if (wheelspinGlowEnabled)
            {
                this.CancelInvoke(ToggleWheelspinGlow);
                wheelspinGlowEnabled = false;
            }
        }

        // Sin(t*5)/2 + 0.5 sweeps from 0 to 1 and back about every 1.26 s, so the perfect segment
        // pulses between the two colours.
        currentPerfectColor = Color.Lerp(perfectColorFrom, perfectColorTo, Mathf.Sin(Time.time * 5) / 2f + 0.5f);
    }

    bool useArrowSpeed = true;
    public float arrowSpeedTime = 1;

    public void UseArrowSpeed()
    {
        useArrowSpeed = true;
    }

    public void ForceRefreshArrow()
    {
        currentRPM = targetRPM;
        arrow.SetLocalEulerZ(arrowMinAngle + currentRPM / maxRPM * angleSpread);
    }

    void ToggleWheelspinGlow()
    {
    }

    void RefreshShiftBar()
    {
        var gear = car.GetCurrentGearData();

        if (car.GearNum == car.MaxGear)
        {
            // In top gear the middle segment is squeezed against the end of the bar, so no perfect
            // window shows.
            shiftBar.Set(0, 0.9998f, 0.9999f, 1);
        }
        else
        {
            // Window edges are fractions of maxRPM, clamped before the doubled offset is added.
            // perfectRPM 6300 and perfectMaxRPM 7200 give 0.7 and 0.8 plus 2 * shiftOffset. The
            // pivot goes to their midpoint, 6750 / 9000 = 0.75 of the angle span.
            shiftBar.Set(0, Mathf.Clamp01(gear.perfectRPM / maxRPM) + shiftOffset * 2, Mathf.Clamp01(gear.perfectMaxRPM / maxRPM) + shiftOffset * 2, 1);
            perfectPointPivot.SetLocalEulerZ(arrowMinAngle + (gear.perfectMaxRPM + gear.perfectRPM) / 2 / maxRPM * angleSpread);
        }

        shiftBarGear = car.GearNum;

        // Update raises the rate back toward arrowSpeed at a factor of deltaTime * 2 per frame.
        currentArrowSpeed = arrowSpeed / 4;
    }

    void SetSpeed(int speed)
    {
        // Splits the speed into hundreds, tens and units: 157 shows 1, 5, 7, and 42 shows 0, 4, 2.
        speedDisplays[0].tmPro.SetText((speed / 100).ToString());
        speedDisplays[1].tmPro.SetText((speed % 100 / 10).ToString());
        speedDisplays[2].tmPro.SetText((speed % 10).ToString());
    }

    void ShowShiftText(Car.ShiftType shiftType)
    {
        // Good shares the perfect text with Perfect, and any value outside the listed cases
        // throws.
        switch (shiftType)
        {
            case Car.ShiftType.VeryEarly:
            case Car.ShiftType.Early1:
            case Car.ShiftType.Early2:
            case Car.ShiftType.Early3:
                shiftDisplay.PlayEarly();
                break;
            case Car.ShiftType.Good:
            case Car.ShiftType.Perfect:
                shiftDisplay.PlayPerfect();
                break;
            case Car.ShiftType.Late:
                shiftDisplay.PlayLate();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    void SetLights(Car.ShiftType shiftType)
    {
        if (shiftType == Car.ShiftType.Perfect)
        {
            shiftBar.SetColors(currentNonPerfectColor, activeColors[1], currentNonPerfectColor);
        }
        else
        {
            shiftBar.SetColors(currentNonPerfectColor, currentPerfectColor, currentNonPerfectColor);
        }
    }

    void AnimForShift(Car.ShiftType shiftType)
    {
        // Good falls into the last branch and gets the early colour, even though ShowShiftText
        // treats it as perfect.
        if (shiftType == Car.ShiftType.Late)
        {
            currentNonPerfectColor = activeColors[2];
        }
        else if (shiftType == Car.ShiftType.Perfect)
        {
            currentNonPerfectColor = activeColors[1];
        }
        else
        {
            currentNonPerfectColor = activeColors[0];
        }

        // A fade that is still running would keep overwriting currentNonPerfectColor, so it is
        // stopped before the new one starts.
        if (colorTween != null && colorTween.IsActive() && colorTween.IsPlaying())
        {
            colorTween.Kill();
        }
        var colorFrom = currentNonPerfectColor;
        var colorTo = new Color(0, 0, 0, 0);
        colorTween = DOTween.To(x => currentNonPerfectColor = Color.Lerp(colorFrom, colorTo, x), 0, 1, 2);
    }

    public void TutorialShiftedTooFast()
    {

        // Disabling the component stops Update, so the needle, lights and shift text freeze until
        // TutorialNoticeEnded turns it back on.
        enabled = false;

        shiftBar.SetColors(inactiveColors[0], activeColors[1], inactiveColors[2]);
    }

    public void TutorialNoticeEnded()
    {
        enabled = true;
    }
}
