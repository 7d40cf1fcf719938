/*
 * Sweeps a shader's _Progress value from 1.4 down toward 0 over shineTime seconds, then sets it to
 * -0.4. The sweep repeats three seconds later unless stop is set.
 */
using UnityEngine;
using System.Collections;

public class ShineAdColony : MonoBehaviour {

    public float shineTime;    
    public bool stop;
    /// <summary>
    /// InstantVideo reads this flag to avoid starting a shine twice.
    /// </summary>
    public bool started;
    float val;
    public void StartShining()
    { 
        StartCoroutine("StartShiningCoroutine");
        if(!started)
            started = true;
    }

    /// <summary>
    /// Cancels only a pending restart. A sweep already under way still finishes and schedules the
    /// next one unless stop is true.
    /// </summary>
    public void StopShining()
    {
        CancelInvoke("StartShining");
    }

    IEnumerator StartShiningCoroutine()
    {        
        float timePassed = 0f;
        while (timePassed < shineTime)
        {
            // Example: with shineTime 2 and 0.5 seconds passed, the value is 1.4 - 0.25 × 1.4 =
            // 1.05.
            val = 1.4f - ((timePassed / shineTime) * 1.4f);
            GetComponent<Renderer>().material.SetFloat("_Progress", val);
            timePassed += Time.deltaTime;
            yield return null;          
        }
        GetComponent<Renderer>().material.SetFloat("_Progress", -0.4f);
        if(!stop) 
            Invoke("StartShining", 3f);                           
    }    
}
