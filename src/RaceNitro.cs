/*
 * Shows a car's nitro on a needle and a circular bar. SetCar scales the gauge to the car's nitro
 * capacity against a six-second maximum. While nitro is on, Update follows NitroCurrentTime /
 * NitroMaxTime, and NitroStopped resets both needle and bar to empty.
 */
using UnityEngine;

public class RaceNitro : MonoBehaviour
{
    public Transform arrow;
    public float arrowMinAngle;
    public float arrowMaxAngle;
    float angleSpread;
    public float arrowSpeed = 1;

    Car car;

    public CircularColoredBar nitroBar;

    float maxTime = 6;
    float maxProgress;
    float currentProgress;

    public ParticleSystem particles;

    public GameObject nitroGlow;

    public SpriteRenderer arrowTrail;

    private void Awake()
    {
        angleSpread = arrowMaxAngle - arrowMinAngle;

        nitroGlow.SetActive(false);
    }

    public void ToggleAnim(bool enable)
    {
        if (enable)
        {
            particles.Play();
        }
        else
        {
            particles.Stop();
        }
    }

    public void NitroStarted()
    {
        nitroGlow.SetActive(true);
    }

    public void NitroStopped()
    {
        nitroGlow.SetActive(false);
        arrow.SetLocalEulerZ(arrowMinAngle);
        nitroBar.Set(0, 0);
    }

    public void SetCar(Car car)
    {
        this.car = car;

        // A car with 3 s of nitro gives 0.5, so the needle and bar start half way.
        maxProgress = car.NitroMaxTime / maxTime;

        arrow.SetLocalEulerZ(arrowMinAngle + maxProgress * angleSpread);
        nitroBar.Set(0, maxProgress);

    }

    void Update()
    {
        if (car.NitroOn)
        {
            var progress = Mathf.Clamp01(car.NitroCurrentTime / car.NitroMaxTime);
            arrow.SetLocalEulerZ(arrowMinAngle + progress * angleSpread);

            nitroBar.Set(0, progress);

            // The trail stays opaque above 10 percent and fades linearly below it, so progress
            // 0.05 gives alpha 0.5.
            arrowTrail.SetSpriteAlpha(progress > 0.1f ? 1: progress / 0.1f);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
