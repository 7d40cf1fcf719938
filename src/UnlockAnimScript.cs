/*
 * A coroutine started by StartFade fades the locked and next-opponent texts over the time left in
 * the animation clip.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class UnlockAnimScript : MonoBehaviour
{
    public TextMeshPro locked;
    public TextMeshPro nextOpponent;

    public Animation anim;

    public void StartFade()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        float time = 1f;
        // The duration is the clip length minus the last enumerated state's time; with no states,
        // it stays at one second.
        foreach (AnimationState state in anim)
        {
            time = anim.clip.length - state.time;
        }
        Color lockeJingle = locked.color;
        Color next = nextOpponent.color;

        float t = 0.0f;
        while (t < 1.0f)
        {
            // Lerping from the already-lowered alpha with a growing t drops it quickly at first,
            // and it nears zero as t nears 1.
            lockeJingle.a = Mathf.Lerp(lockeJingle.a, 0.0f, t);
            next.a = Mathf.Lerp(next.a, 0.0f, t);
            locked.color = lockeJingle;
            nextOpponent.color = next;
            t += Time.deltaTime / time;
            yield return null;
        }
    }
}
