/*
 * Wraps one AudioSource so its volume stays relative to the level set on the source in the editor
 * and to the global sound option, and so that resuming restarts it only if it was playing when
 * paused.
 */
using UnityEngine;

public class CarAudioSource : MonoBehaviour {
    public AudioSource source;

    private bool isPaused = false;

    private float baseVolume = 1;

    // get / set

    public float Volume {
        get {
            return source.volume;
        }
        set {
            // The final volume is base × value × option, clamped to 0–1, e.g. 0.5 × 1 × 0.8 = 0.4.
            // The getter returns that final value, not the one that was set.
            source.volume = Mathf.Clamp01(baseVolume * value * Options.SoundVolume);
        }
    }

    public bool Looping {
        get {
            return source.loop;
        }
        set {
            source.loop = value;
        }
    }

    public float Pitch {
        get {
            return source.pitch;
        }
        set {
            source.pitch = value;
        }
    }

    public bool IsPlaying {
        get {
            return source.isPlaying;
        }
    }

    public float ClipLength {
        get {
            return source.clip.length;
        }
    }

    // methods

    void Awake() {
        if (source == null) {
            source = GetComponent<AudioSource>();
        }

        // The base must be read before Volume = 1 overwrites source.volume.
        baseVolume = source.volume;
        Volume = 1;
    }

    public void Play() {
        source.Play();

        isPaused = false;
    }

    public void Pause() {
        // Records whether it was playing so Resume doesn't start a source that was stopped; Play
        // clears the flag.
        isPaused = source.isPlaying;
        source.Pause();
    }

    public void Resume() {
        if (isPaused) {
            source.Play();
        }
    }

    public void Stop() {
        source.Stop();
    }

    public void SetClip(AudioClip clip) {
        source.clip = clip;
    }
}
