/*
 * Moves an indicator between two X positions and stretches a bar to match a progress value from 0
 * to 1.
 */
using UnityEngine;

public class RaceProgressBar : MonoBehaviour
{
    public Transform indicator;

    public Transform bar;

    public float start;
    public float end;

    public float maxBarLength;

    bool initialized;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        // The flag lets outside callers run Init before Awake without it being reset later.
        if (initialized)
        {
            return;
        }
        indicator.SetLocalPositionX(start);
        bar.SetScaleX(0);
        initialized = true;
    }

    public void Set(float progress)
    {
        // Lerp clamps the indicator between start and end, but the bar scale is not clamped:
        // progress 0.5 with maxBarLength 4 gives X scale 2.
        indicator.SetLocalPositionX(Mathf.Lerp(start, end, progress));
        bar.SetScaleX(progress * maxBarLength);
    }

    public void SetBarColor(Color color)
    {
        indicator.GetComponent<SpriteRenderer>().color = color;
        bar.GetComponent<Renderer>().material.color = color;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
