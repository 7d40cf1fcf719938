/*
 * Scrubs an animation clip by hand instead of letting it play: the clip's speed is zeroed, and
 * every frame its time is set from how far the target is from the end point along z. The target is
 * either the player or whichever car has the smaller z, and it is picked once. The clamped
 * distance maps onto the range `timeMin` to `timeMid` to `timeEnd`.
 */
using UnityEngine;

public class RaceEndCamera : MonoBehaviour
{
    public Camera cam;
    public Animation anim;
    public string clipName;

    public float speed = 6.0f;

    public float timeScale = 1;

    public float minDistance;
    public float maxDistance;

    public float timeMin;
    public float timeMid;
    public float timeEnd;

    public Transform player;
    public Transform opponent;
    public Transform end;

    public bool playerOnly;
    private Transform target;
    public float endOffset;

    private float currentProgress;

    public RaceUI ui;

    public bool playFade;
    private bool fadePlayed;
    public float fadeTime;

    // Use this for initialization
    void Start()
    {
        anim[clipName].speed = 0;

        if (!ui) ui = FindObjectOfType<RaceUI>();

        Animate();
    }

    public void RefreshPosition() 
    {

    }

    public float GetDistance(Transform car)
    {
        // `end.z + endOffset − car.z`, clamped to [−`minDistance`, `maxDistance`]; positive values
        // mean the car has not yet reached the end point.
        return Mathf.Clamp(end.position.z + endOffset - car.position.z, -minDistance, maxDistance);
    }

    void Update()
    {
        Animate();
    }

    void Animate()
    {
        if (!target)
        {
            target = playerOnly ? player : (player.position.z < opponent.position.z ? player : opponent);
        }

        float distance = GetDistance(target);
        // Normalizes the distance to [−1, 1] and then to [0, 1], with 0.5 at the end point. With
        // `maxDistance` 50, a distance of 25 gives 0.5 → 0.75, which is halfway between `timeMid`
        // and `timeEnd`.
        float progress = distance <= 0 ? distance / minDistance : distance / maxDistance;
        progress /= 2;
        progress += .5f;

        currentProgress = progress;

        float time = 0;
        if (currentProgress <= .5f)
        {
            time = Mathf.Lerp(timeMin, timeMid, currentProgress / .5f);
        }
        else
        {
            time = Mathf.Lerp(timeMid, timeEnd, (currentProgress - .5f) / .5f);
        }

        if (playFade && !fadePlayed) 
        {
            fadePlayed = true;
        }


        anim[clipName].time = time;
        anim.Play(clipName);
    }

    public void Flash(float time)
    {
        if (ui)
            ui.Flash(time);
    }

    public void FadeOut(float time)
    {

    }

    public void ForceTimescale()
    {
        // Slows the whole game to 0.1733× speed.
        Time.timeScale = .1733f;
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
