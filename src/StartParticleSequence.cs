/*
 * Runs a timed particle handover at a race start. The before effects stop emitting and start
 * appears; after startGameParticles seconds start stops emitting and game appears; at
 * endStartParticles seconds before and start are deactivated.
 */
using UnityEngine;
using System.Collections;

public class StartParticleSequence : MonoBehaviour {

    public GameObject start;
    public GameObject before;
    public GameObject game;

    public float startGameParticles = 3f;
    public float endStartParticles = 5f;

    private void DisableChildrensParticleEmission(Transform parent) {
        for (int i = 0; i < parent.childCount; i++) {
            ParticleSystem.EmissionModule e = parent.GetChild(i).GetComponent<ParticleSystem>().emission;
            // A zero rate stops new particles while live ones play out; each child is expected to
            // carry a ParticleSystem.
            e.rate = new ParticleSystem.MinMaxCurve(0);
        }
    }

    IEnumerator AnimationSequence () {
        if (before) {
            DisableChildrensParticleEmission(before.transform);            
            start.SetActive(true);
            yield return new WaitForSeconds(startGameParticles);
            DisableChildrensParticleEmission(start.transform);
            game.SetActive(true);            
            // The wait is the difference of the two times, so the defaults end the sequence 5 s
            // after it begins.
            yield return new WaitForSeconds(endStartParticles - startGameParticles);                        
            before.SetActive(false);
            start.SetActive(false);
            yield return null;
        }
    }

    public void ActiveParticles () {
        if (gameObject.activeSelf) {
            StartCoroutine("AnimationSequence");
        }
    }
}
