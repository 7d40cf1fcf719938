/*
 * Makes the object pulse without end. Start sets its material to transparent white, then FadeIn
 * and FadeOut start each other through iTween completion callbacks. Each half takes glowTime / 2,
 * so glowTime 2 gives a 2-second pulse.
 */
using UnityEngine;

public class Glow : MonoBehaviour {

	public float glowTime;
	void Start ()
	{
		gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
		FadeIn();
	}

	void FadeIn()
	{
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1.0f, "time", glowTime / 2, "oncompletetarget", gameObject, "oncomplete", "FadeOut"));
	}
	
	void FadeOut()
	{
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.0f, "time", glowTime/2, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
	}
}
