/*
 * Colors a tribune crowd by race tier and manages its crowd audio: Start applies the material and
 * fades the sound in to the far-camera volume, PublicOut fades it out, and two setters jump to the
 * close or far camera volume.
 */
using UnityEngine;
using System.Collections;

public class TribuneScript : MonoBehaviour {


    public Renderer people;
    public Color[] shirtColors;

    public float volumeRiseTime;

    public float farCameraVolume;
    public float closeCameraVolume;

    private ImprovedAudioSource source;



    public void SetMaterials() {
        // Non-master races index the colors by tier minus one; master races use the last color.
        if (Race.current.RaceVariant != RaceVariant.Master) {
            people.material.SetVector("_Color", shirtColors[Race.current.raceData.Tier - 1]);
        } else {
            people.material.SetVector("_Color", shirtColors[shirtColors.Length - 1]);
        }
    }

    void Start() {
        SetMaterials();
        source = gameObject.GetComponent<ImprovedAudioSource>();
        StartCoroutine("VolumeIn");
    }


    public void PublicOut() {
        StartCoroutine("VolumOut");


    }

    IEnumerator VolumOut() {

        if (source) {
            float time = 1f;
            float volume = source.Volume;
            while (time > 0) {

                source.Volume = volume * time;
                // Halving deltaTime makes the fade-out take about two seconds from the current
                // volume.
                time -= Time.deltaTime / 2;
                yield return null;

            }
        }


        yield return null;
    }

    IEnumerator VolumeIn() {

        float time = 0;
        if (source) {
            source.Play();
            while (time < 1) {

                source.Volume = farCameraVolume * time;
                // With volumeRiseTime 2 the volume reaches half of farCameraVolume after one
                // second; the assignment after the loop sets it exactly.
                time += Time.deltaTime / volumeRiseTime;
                yield return null;

            }
            source.Volume = farCameraVolume;
        }

        yield return null;
    }

    public void SetVolumetoCloseCamera() {
        if (source) {
            source.Volume = closeCameraVolume;

        }
    }

    public void SetVolumeToFarCamera() {
        if (source) {
            source.Volume = farCameraVolume;
        }
    }
}
