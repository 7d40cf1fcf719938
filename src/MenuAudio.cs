/*
 * Plays the menu music and one-shot sound effects through inspector-assigned ImprovedAudioSource
 * fields, and publishes itself in the static instance so other menu code can reach it. Awake sets
 * that instance and makes sure AmbientAudio exists. Start then updates the music slot and starts
 * the music. SwitchFromGarage fades the ambient audio in over one second with a DOTween value
 * tween, then asks it to stop if it is muted.
 */
using DG.Tweening;
using UnityEngine;

public class MenuAudio : MonoBehaviour
{
    // persists across levels
    private static int? musicIndex;
	
    public AudioClip music;
    public ImprovedAudioSource musicSource;
    public static MenuAudio instance;
    private static AmbientAudio ambient;

    private Tweener currentTween;

    public ImprovedAudioSource currencyUpSource;

    public ImprovedAudioSource gratifSource;
    public ImprovedAudioSource kaChingSource;

    public ImprovedAudioSource buttonSoundSource;

    public ImprovedAudioSource resultsRollSource;

    public ImprovedAudioSource swishSource;
    public ImprovedAudioSource woosh1Source;
    public ImprovedAudioSource woosh2Source;
    public ImprovedAudioSource winImpactSource;


    public ImprovedAudioSource buyUpgradeSource;
    public ImprovedAudioSource buyBoatSource;

    public ImprovedAudioSource levelUpSource;

    public AudioClip raceStartClip;

    public GameObject raceSource;


    void Awake()
    {
        instance = this;

        AmbientAudio.EnsureCreated();
    }


	void Start ()
	{
	    if (musicIndex.HasValue)
	    {
	        musicIndex = musicIndex.Value == 1 ? 0 : 1;
	    }
	    else
	    {
	        // The int overload of Random.Range excludes its upper bound, so this yields only 0 or
	        // 1.
	        musicIndex = Random.Range(0, 2);
	    }


		musicSource.Clip = music;
		musicSource.Play ();
	}


    public void PlayCurrencyUp ()
	{
        currencyUpSource.Play();
		// Hands StopCurrencyUp and a one-second delay to Reinvoke; StopCurrencyUp stops the
		// source.
		this.Reinvoke (StopCurrencyUp, 1.0f);
	}

	void StopCurrencyUp ()
	{
		currencyUpSource.Stop ();
	}

    public void PlayShopGratification ()
	{
		// Stops both sources first so a repeat purchase restarts the pair from the beginning.
		if (gratifSource.IsPlaying || kaChingSource.IsPlaying) {
			gratifSource.Stop ();
			kaChingSource.Stop ();
		}
        gratifSource.Play();
        this.Reinvoke(PlayKaChing, .5f);     
    }

    public void PlayGratification()
    {
        gratifSource.Play();
    }
    
    void PlayKaChing()
    {
        kaChingSource.Play();
    }

    public void PlayResultsRoll ()
    {
        resultsRollSource.Play();
    }

    public void PlayButtonSound ()
    {
        buttonSoundSource.Play();
    }


    public void PlaySwish ()
	{
		swishSource.Play();
	}

    public void PlayWoosh2()
    {
        woosh2Source.Play();
    }

    public void PlayWoosh1 ()
    {
        woosh1Source.Play();
    }

    public void PlayWinImpact ()
    {
        winImpactSource.Play();
    }

	public void SwitchFromGarage ()
	{
		// Kills any running fade so two tweens never write the ambient volume at once.
		if (currentTween != null && currentTween.IsActive ()) {
			currentTween.Kill ();
		}

		// Tweens a value from 0 to 1 over one second and passes each step to ChangeSource as the
		// ambient volume.
		currentTween = DOTween.To (ChangeSource, 0, 1, 1f).OnComplete (StopMuteSources);
		AmbientAudio.Instance.Play ();
	}

	void ChangeSource (float progress)
	{
		AmbientAudio.Instance.SetVolume (progress);
	}

	void StopMuteSources ()
	{
		AmbientAudio.Instance.StopIfMute ();
	}

    public void RaceSound ()
    {
        // Each call spawns a fresh copy of the raceSource prefab at this object's position.
        GameObject source = Instantiate(raceSource) as GameObject;
        source.transform.position = transform.position;
        source.GetComponent<LectorScript>().Play(raceStartClip);
    }

    void OnDestroy()
    {
        // Clears the static reference so callers can see that the component is gone.
        instance = null;
    }
}
