/*
 * Flickers the garage, neon and window lights on random timers using DOTween sequences. Each Start
 * method builds a sequence of timed SetActive callbacks that calls itself again on completion, so
 * each light loops with new random timings every cycle.
 */
using DG.Tweening;
using UnityEngine;

public class MainPicFlasher : MonoBehaviour
{
    public GameObject garageLight;

    public GameObject[] neonLights;

    public GameObject windowLight;

    private Sequence garageSeq;

    private Sequence[] neonSeq;

    private Sequence windowSeq;

    private void Start()
    {
    }

    private void StartGarage()
    {
        // Integer Random.Range excludes the maximum, so cycleLength is 10 to 19. It only bounds
        // where the two flickers fall; the sequence ends at the later flicker's switch back on,
        // e.g. 14 gives flickers within 0 to 13.5 seconds.
        float cycleLength = Random.Range(10, 20);
        float firstFlicker = Random.Range(0f, cycleLength - 0.5f);
        float secondFlicker = Random.Range(0f, cycleLength - 0.5f);
        garageSeq = DOTween.Sequence().InsertCallback(firstFlicker, delegate
        {
            garageLight.SetActive(false);
        }).InsertCallback(firstFlicker + 0.2f, delegate
        {
            garageLight.SetActive(true);
        }).InsertCallback(secondFlicker, delegate
        {
            garageLight.SetActive(false);
        })
            .InsertCallback(secondFlicker + 0.2f, delegate
            {
                garageLight.SetActive(true);
            })
            .OnComplete(StartGarage);
        garageSeq.Play();
    }

    private void StartNeons()
    {
        neonSeq = new Sequence[neonLights.Length];
        for (int i = 0; i < neonLights.Length; i++)
        {
            StartNeon(i);
        }
    }

    private void StartNeon(int index)
    {
        // Each neon does three off pulses of 0.2, 0.2 and 0.2 seconds starting at a random 0 to 19
        // second delay, then waits 3 to 9 more seconds before restarting.
        float delay = Random.Range(0f, 19f);
        // The light and the index are copied to locals, so each closure keeps its own neon and
        // restarts the same slot.
        GameObject neonLight = neonLights[index];
        neonSeq[index] = DOTween.Sequence().InsertCallback(delay, delegate
        {
            neonLight.SetActive(false);
        }).InsertCallback(delay + 0.2f, delegate
        {
            neonLight.SetActive(true);
        })
            .InsertCallback(delay + 0.3f, delegate
            {
                neonLight.SetActive(false);
            })
            .InsertCallback(delay + 0.5f, delegate
            {
                neonLight.SetActive(true);
            })
            .InsertCallback(delay + 0.7f, delegate
            {
                neonLight.SetActive(false);
            })
            .InsertCallback(delay + 0.9f, delegate
            {
                neonLight.SetActive(true);
            })
            .AppendInterval(Random.Range(3, 10))
            .OnComplete(delegate
            {
                StartNeon(index);
            });
        neonSeq[index].Play();
    }

    private void StartWindows()
    {
        // The window goes dark after 25 to 34 seconds and relights 25 to 34 seconds after that.
        // Both delays are drawn once, when the sequence is built.
        float delay = Random.Range(25, 35);
        windowSeq = DOTween.Sequence().InsertCallback(delay, delegate
        {
            windowLight.SetActive(false);
        }).InsertCallback(delay + (float)Random.Range(25, 35), delegate
        {
            windowLight.SetActive(true);
        })
            .OnComplete(StartWindows);
        windowSeq.Play();
    }
}
