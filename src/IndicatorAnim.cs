/*
 * Pulses the object's scale up and back every few seconds, in a coroutine loop that runs while the
 * object is enabled.
 */
using UnityEngine;
using System.Collections;

public class IndicatorAnim : MonoBehaviour {
    
    Vector3 initialScale;
    Vector3 scale;
    public float maxScale;
    public float animTime;
    public float timeToAnim;

    /// <summary>
    /// Each cycle waits timeToAnim seconds, grows to the larger scale over the first half of
    /// animTime, then shrinks back. With animTime 0.25, each half lasts 0.125 s.
    /// </summary>
    private IEnumerator Animation()
    {
       while(true)
       {
            yield return new WaitForSeconds(timeToAnim);
            float time = 0.0f;
            while (time <= 1.0f)
            {
                if (time <= 0.5f)
                {
                    transform.localScale = Vector3.Lerp(initialScale, scale, (time * 2f));
                }
                else
                {
                    transform.localScale = Vector3.Lerp(scale, initialScale, (time * 2f) - 1f);
                }

                time += Time.deltaTime / animTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Overwrites any inspector values. Stopping by name ends the copy that OnEnable started before
    /// Start, so only one loop runs.
    /// </summary>
    private void Start()
    {
        maxScale = 1.5f;
        animTime = 0.25f;
        timeToAnim = 3.0f;
        initialScale = transform.localScale;
        scale = initialScale * maxScale;

        StopCoroutine("Animation");
        StartCoroutine("Animation");
    }

    /// <summary>
    /// Disabling stops the coroutine, so re-enabling must start it again.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("Animation");
    }
}
