/*
 * Wraps the sibling AudioSource so that its volume is the product of three factors: the volume set
 * on the source at start-up, the player's music or sound option (chosen by type), and a
 * per-instance factor set through Volume. Init does its work only once, guarded by the initialized
 * flag, and is normally reached from Awake. It subscribes to the matching options event so that
 * option changes recompute the volume. Cleanup, run on destroy, removes that subscription.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ImprovedAudioSource : MonoBehaviour {
    public AudioType type;

    private float baseVolume;
    private float optionsVolume;
    private float volumeFactor = 1;
    private bool initialized;

    private AudioSource source;

    private void Awake() {
        Init();
    }

    public void Init() {
        if (initialized)
            return;
        if (!source)
            source = GetComponent<AudioSource>();
        // Captured once before any scaling, so each later RefreshVolume multiplies from this value
        // instead of compounding earlier results.
        baseVolume = source.volume;
        if (type == AudioType.MUSIC) {
            optionsVolume = Options.MusicVolume;
            Options.MusicVolumeChangedEvent += VolumeChanged;
        } else {
            optionsVolume = Options.SoundVolume;
            Options.SoundVolumeChangedEvent += VolumeChanged;
        }
        RefreshVolume();

        initialized = true;
    }

    public void Play() {
        source.Play();
    }

    public void Pause() {
        source.Pause();
    }

    public AudioClip Clip {
        get {
            return source.clip;
        }
        set {
            source.clip = value;
        }
    }

    public float Volume {
        set {
            volumeFactor = value;
            RefreshVolume();
        }
        get {
            return volumeFactor;
        }
    }

    public bool IsPlaying {
        get {
            return source.isPlaying;
        }
    }

    public AudioSource Source {
        get {
            return source;
        }
    }

    public void Stop() {
        source.Stop();
    }

    private void VolumeChanged() {
        optionsVolume = type == AudioType.MUSIC
            ? Options.MusicVolume
            : Options.SoundVolume;
        RefreshVolume();
    }

    private void RefreshVolume() {
        // Example: base 0.8, option 0.5 and factor 0.5 give a source volume of 0.2.
        source.volume = baseVolume * optionsVolume * volumeFactor;
    }

    public void Cleanup() {
        if (type == AudioType.MUSIC)
            Options.MusicVolumeChangedEvent -= VolumeChanged;
        else
            Options.SoundVolumeChangedEvent -= VolumeChanged;
    }

    private void OnDestroy() {
        Cleanup();
    }
}
