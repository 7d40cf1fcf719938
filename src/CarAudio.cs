/*
 * Plays one car's one-shot sounds and, when enabled, drives a Fabric engine event whose rpm and
 * load follow the values Car pushes through SetRPM. Init picks the nitro clip and engine variant
 * and starts the engine muted, and RaceWillStart sets its volume. Race pause and end events,
 * subscribed in Start and removed in OnDestroy, pause, resume or mute it.
 */
using UnityEngine;
using Fabric;

public class CarAudio : MonoBehaviour {
    public CarAudioSource nitroSource;
    public CarAudioSource gearShiftSource;

    public CarAudioSource wheelspinSource1;
    public CarAudioSource wheelspinSource2;

    public CarAudioSource exhaustSource;

    private float currentRpm = 0;
    public bool useEngine = false;

    public float rpmSmooth;

    private float currentLoad = 0;
    public float loadSmooth;

    public AnimationCurve soundOutCurve;
    public float soundOutTime;

    public AudioClip[] exhaustClips;

    public string eventName = "Powerboat1";
    private float baseRPM = 0;

    private float targetRpm = 1000;

    private float multRPM = 1;

    private ImprovedAudioSource siren;

    public void Init(int nitroLevel, int engineVariant = 1) {
        AudioClip nitroClip = null;
        // A nitro level above 1 takes the longer clip and level 1 the shorter one; 0 or below
        // keeps the clip already assigned.
        if (nitroLevel > 1) {
            nitroClip = Resources.Load<AudioClip>("Sounds/snd_nitro3sec");
        } else if (nitroLevel > 0) {
            nitroClip = Resources.Load<AudioClip>("Sounds/snd_nitro2sec");
        }

        if (nitroClip) {
            nitroSource.SetClip(nitroClip);
        }

        // The engine event runs only when it is enabled both on the component and in Options.
        useEngine = useEngine && Options.SoundEnabled;
        if (useEngine) {
            Fabric.SoundPack.Engine.SetVolume(eventName, 0);
            Fabric.SoundPack.Engine.Start(eventName);

            currentRpm = 0;
            currentLoad = 0;

            if (engineVariant == 1) {
                baseRPM = 200;
                multRPM = 0.8f;
            } else {
                baseRPM = 1900;
                multRPM = 0.6f;
            }
        }
    }

    private void Update() {
        if (useEngine) {
            // Each frame currentRpm moves rpmSmooth of the way toward targetRpm, so the smoothing
            // depends on frame rate.
            currentRpm += (targetRpm - currentRpm) * rpmSmooth;

            // Load is 0.6 at steady rpm and rises with the remaining gap, e.g. 500 below target
            // gives (5 + 1) × 0.6 = 3.6, then eased by loadSmooth.
            float load = ((targetRpm - currentRpm) * 0.01f + 1) * 0.6f;
            currentLoad += (load - currentLoad) * loadSmooth;

            // The rpm sent is currentRpm × multRPM + baseRPM, scaled by the time scale clamped to
            // 0.6–1. In variant 1, 5000 gives 4200, or 2520 in slow motion.
            Fabric.SoundPack.Engine.SetRPM(eventName, Mathf.Clamp(Time.timeScale, 0.6f, 1) * (currentRpm * multRPM + baseRPM));
            Fabric.SoundPack.Engine.SetLoad(eventName, currentLoad);
        }
    }

    public void StartNitro() {
        nitroSource.Play();
    }

    public void PlayGearShift() {
        gearShiftSource.Play();
    }

    public void PlayWheelspin2() {
        wheelspinSource2.Play();
    }

    public void PlayExhaust() {
        if (exhaustSource) {
            exhaustSource.SetClip(exhaustClips.GetRandom());
            exhaustSource.Play();
        }
    }

    public void OnPause(bool paused) {
        if (paused) {
            // nitroSource remembers whether it was playing, so resuming restarts it only in that
            // case.
            nitroSource.Pause();

            if (siren) {
                siren.Pause();
            }

            if (useEngine) {
                Fabric.SoundPack.Engine.Stop(eventName);
            }
        } else {
            nitroSource.Resume();

            if (siren) {
                siren.Play();
            }

            if (useEngine) {
                Fabric.SoundPack.Engine.Start(eventName);
            }
        }
    }

    public void SetRPM(float rpm) {
        targetRpm = rpm; 
    }

    public void SpawnSiren() {
        siren = CreationHelper.SpawnLocal<ImprovedAudioSource>("Prefabs/SirenAudio", this.transform, Vector3.zero);
        siren.Play();
    }

    private void Start() {
        RaceControl.WillEndEvent += RaceWillEnd;
        RaceControl.PausedEvent += OnPause;
    }

    private void OnDestroy() {
        RaceControl.WillEndEvent -= RaceWillEnd;
        RaceControl.PausedEvent -= OnPause;
    }

    public void RaceWillEnd() {
        if (useEngine) {
            Fabric.SoundPack.Engine.SetVolume(eventName, 0f);
        }
    }

    public void RaceWillStart(float value) {
        if (useEngine) {
            Fabric.SoundPack.Engine.SetVolume(eventName, value);
        }
    }
}
