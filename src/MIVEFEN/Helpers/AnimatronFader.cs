/*
 * Coroutines that fade the alpha of a plane's shared material, seen through a separate fader
 * camera. A static isRunnig flag is shared by all faders. FadeOut raises alpha from 0 toward 1 to
 * cover the view and leaves the camera on. FadeIn lowers alpha from 1 toward 0 and then turns the
 * camera off. Both wait waitTime first and call onEnd, if one is given, when they finish.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MIVEFEN.Helpers
{
    public class AnimatronFader : MonoBehaviour
    {
        public Transform faderPlane;
        public Transform faderCamera;
        public static bool isRunnig = false;

        public IEnumerator FadeIn( Action onEnd, float time = 1f , float waitTime = 0)
        {
            yield return new WaitForSeconds(waitTime);

            faderCamera.gameObject.SetActive(true);
            isRunnig = true;
            float maxTime = time;
            Renderer rend = faderPlane.GetComponent<Renderer>();
            // sharedMaterial is the material shared by every renderer that uses it, so those
            // renderers fade too.
            Color col = rend.sharedMaterial.color;
            // With time 0 or less the loop is skipped and onEnd runs at once.
            while (time > 0)
            {
                // time counts down, so time/maxTime goes from 1 to 0. With time 1 and 0.25 left,
                // alpha is 0.25. The last alpha set is small but above zero, and turning the
                // camera off afterwards hides the plane.
                col.a = Mathf.Lerp(0, 1, time / maxTime);
                rend.sharedMaterial.color = col;
                time -= Time.deltaTime;
                yield return null;
            }
            faderCamera.gameObject.SetActive(false);
            isRunnig = false;
            if (onEnd != null)
            { onEnd();}
        }

        public IEnumerator FadeOut(Action onEnd, float time = 1f , float waitTime = 0)
        {
            yield return new WaitForSeconds(waitTime);
                

            // If any fade is in progress, FadeOut ends without fading and without calling onEnd.
            // FadeIn has no such check.
            if (isRunnig)
            { yield break;}
            faderCamera.gameObject.SetActive(true);
            isRunnig = true;
            float maxTime = time;
            Renderer rend = faderPlane.GetComponent<Renderer>();
            Color col = rend.sharedMaterial.color;
            while (time > 0)
            {
                col.a = Mathf.Lerp(1, 0, time / maxTime);
                rend.sharedMaterial.color = col;
                time -= Time.deltaTime;
                yield return null;
            }            
            isRunnig = false;
            if (onEnd != null)
            { onEnd();}
        }
    }
}
