/*
 * Fades a boat's wake particles in over five seconds. Start saves each system's inspector start
 * colour as its target, hides the tail, and sets each start colour to its own RGB with color's
 * alpha. StartChangeColor then runs ChangeColor, which blends each start colour from color to its
 * saved target and raises tail emission from 0 to 100.
 */
using UnityEngine;
using System.Collections;

public class WaterParticleController : MonoBehaviour 
{
    public ParticleSystem spindrift;
    public ParticleSystem leftKilwater;
    public ParticleSystem rightKilwater;
    public ParticleSystem foam;
    public ParticleSystem tail;
    public ParticleSystem shadow;
    public Color color;

    Color leftColor;
    Color rightColor;
    Color foamColor;
    Color spindriftColor;

    IEnumerator ChangeColor()
    {
        float time = 0;
        tail.gameObject.SetActive(true);

        while (time <= 5)
        {
            // faze runs from 0 to 1 over five seconds of frame time. At 2.5 seconds the colours
            // are halfway and the tail emits 50 per second.
            float faze = time / 5f;
            leftKilwater.startColor = Vector4.Lerp(color, leftColor, faze);
            rightKilwater.startColor = Vector4.Lerp(color, rightColor, faze);
            foam.startColor = Vector4.Lerp(color, foamColor, faze);
            spindrift.startColor = Vector4.Lerp(color, spindriftColor, faze);
            tail.emissionRate = 100 * (time / 5);
            time += Time.deltaTime;
            yield return null;
        }
    }

    public void StartChangeColor()
    {
        StartCoroutine("ChangeColor");
    }
	private void Start () 
    {
        leftColor = leftKilwater.startColor;
        rightColor = rightKilwater.startColor;
        spindriftColor = spindrift.startColor;
        foamColor = foam.startColor;
        tail.gameObject.SetActive(false);

        leftKilwater.startColor = new Color(leftColor.r, leftColor.g, leftColor.b, color.a);
        rightKilwater.startColor = new Color(rightColor.r, rightColor.g, rightColor.b, color.a);
        spindrift.startColor = new Color(spindriftColor.r, spindriftColor.g, spindriftColor.b, color.a);
        foam.startColor = new Color(foamColor.r, foamColor.g, foamColor.b, color.a);
	}
}
