/*
 * Plays one voice-over clip on an object that survives scene loads and then destroys itself.
 * SetClip loads a clip from Resources by tier, boss and race, or by tutorial race. Play assigns it
 * and, when sound is on, starts WaitToEnd, which plays and destroys the object after the clip's
 * length; with sound off the object is destroyed at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class LectorScript : MonoBehaviour {
    public AudioSource source;
    public AudioMixer mixer;

    private AudioClip clip;

    private void Awake() {
        // Kept across scene loads so a line started before a scene change can finish.
        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private IEnumerator WaitToEnd() {
        source.Play();
        // Waits the clip's full length in scaled time before removing the object.
        yield return new WaitForSeconds(source.clip.length);
        Destroy(gameObject);
    }

    public void SetClip(int tier, int bossNum, int raceNum) {
        // Digits are placed after a fixed 0: SetClip(2, 1, 3) loads "Lector/voiceboss_02_01_03".
        clip = Resources.Load<AudioClip>(string.Format("Lector/voiceboss_0{0}_0{1}_0{2}", tier, bossNum, raceNum));
    }

    public void SetClip(int raceNum)
    {
        clip = Resources.Load<AudioClip>(string.Format("Lector/voiceboss_tutorial_{0}", raceNum));
    }

    /// <summary>
    /// Needs a SetClip call first, since it reads the loaded clip.
    /// </summary>
    public float GetSoundLength()
    {
        return clip.length;
    }

    public void Play() {
        source.clip = clip;
        if(Options.SoundEnabled) {
            StartCoroutine("WaitToEnd");
        }
        else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays the given clip without storing it, so GetSoundLength still reports the clip from
    /// SetClip.
    /// </summary>
    public void Play(AudioClip clip) {
        if (Options.SoundEnabled)
        {
            source.clip = clip;
            StartCoroutine("WaitToEnd");
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
