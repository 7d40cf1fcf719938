/*
 * Plays a countdown by scheduling Tick with the delays in times, changing the sprite and playing
 * the sound at each step. At the end it hides itself and runs the callback given to Play once.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RaceCountdown : MonoBehaviour
{
    int count;
    int currentCount;
    public AudioSource source;

    float[] times = {1, 1, 1};

    Action onCompleteAction;

    public Sprite[] countSprites;
    public SpriteRenderer display;

    public void Play(Action onComplete)
    {
        gameObject.SetActive(true);
        currentCount = 0;
        count = times.Length;
        Refresh();
        gameObject.SetActive(true);
        onCompleteAction = onComplete;
        this.Invoke(Tick, times[currentCount]);
    }

    public bool IsPlaying()
    {
        return this.IsInvoking(Tick);
    }

    void Refresh()
    {
        if (Options.SoundEnabled)
        {
            source.Play();
        }
        // Sprites run from the last index down. With three times, Play shows countSprites[3], the
        // ticks show 2 and 1, and the finishing tick shows 0, so countSprites needs count + 1
        // entries.
        display.sprite = countSprites[count - currentCount];

        // A copy placed one unit along negative Z doubles in size and fades out over 0.5 s, then
        // destroys itself.
        var go = Instantiate(display.gameObject);
        go.transform.position = display.transform.position + Vector3.back;
        go.transform.DOScale(go.transform.localScale * 2, 0.5f);
        var duplicateRenderer = go.GetComponent<SpriteRenderer>();
        DOTween.To(x => duplicateRenderer.SetSpriteAlpha(x), 1, 0, 0.5f).OnComplete(() => Destroy(go));
    }

    void Tick()
    {
        currentCount++;
        if (currentCount >= count)
        {
            this.CancelInvoke();
            gameObject.SetActive(false);
            Refresh();
            if (onCompleteAction != null)
            {
                onCompleteAction.Invoke();
            }
            onCompleteAction = null;
        }
        else
        {
            Refresh();
            if (times.Length >= currentCount)
            {
                this.Invoke(Tick, times[currentCount]);
            }
            else
            {
                this.Invoke(Tick, 1);
            }
        }
    }

    string GetTag()
    {
        return "[RaceCountdown]";
    }
}
