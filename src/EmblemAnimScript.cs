/*
 * Drives a season emblem's tint and its named animation clips. Clip names are built as "E0" plus
 * the tier (or 6 for the master emblem) plus a suffix, so tier 3 entering plays "E03animInCopy".
 * The in-animation tells raceControl to load the menu when it ends, and the menu-out animation
 * sets BossEmblem's canGo flag, which Start clears.
 */
using UnityEngine;
using System.Collections;

public class EmblemAnimScript : MonoBehaviour {

	bool masterEmblem;

	public bool gray;
	public GameObject background;
	public GameObject cam;
	public RaceControl raceControl;
	public Animation anim;
	public AudioSource source;
	bool activate;

	static string animMenuOutName = "animMenuOutCopy";

	static string animInName = "animInCopy";

	static string animOutName = "animOutCopy";

	// Use this for initialization
	void Start () {
		BossEmblem.Instance.canGo = false;
	}

	/// <summary>
	/// Re-applies the tint every frame, so changes to gray show at once.
	/// </summary>
	void Update(){
		EmblemColor();
	}
	
	void OnEnable(){
		activate = true;
	}

	void OnDisable(){
		activate = false;
	}

	public void EmblemColor(){
		float alpha = 1.0f;
		float grayscale = 0.0f;
		// A gray emblem is drawn at 0.75 alpha and full grayscale; otherwise it is drawn opaque
		// and in colour.
		if(gray){
			alpha = 0.75f;
			grayscale = 1;
		}

		Transform emblem;
		// Only direct children are tinted, not deeper descendants.
		for(int i=0; i < transform.childCount; i++)
		{
			emblem = transform.GetChild(i);
			Renderer emblemRenderer = emblem.GetComponent<Renderer>();
			if(emblemRenderer)
			{
				for(int m = 0; m < emblemRenderer.materials.Length; m++){
					emblemRenderer.materials[m].SetFloat("_alpha", alpha);
					emblemRenderer.materials[m].SetFloat("_grayscale", grayscale);
				}
			}
		}
		
	}

	public void ActiveBackground(){
		if(background != null){
			background.SetActive(true);
		}
	}

	public void DeactivateBackground(){
		if(background != null){
			background.SetActive(false);
			// The camera is turned off only when a background is set; cam must then be non-null.
			cam.SetActive(false);
		}
	}

	public void DestroyObject(){
		Destroy(cam);
	}

	/// <summary>
	/// Poses the emblem on the first frame of its menu-out clip without playing it: time is set to
	/// 0, sampled, then stopped.
	/// </summary>
	public void Spawn(int tier){
		anim.Play(string.Format("E0{0}{1}", tier, animMenuOutName));
		anim[string.Format("E0{0}{1}", tier, animMenuOutName)].time = 0;
		anim.Sample();
		anim.Stop();
	}

	public void SpawnMaster(){
		anim.Play(string.Format("E06{0}", animMenuOutName));
		anim[string.Format("E06{0}", animMenuOutName)].time = 0;
		anim.Sample();
		anim.Stop();
		masterEmblem = true;
	}

	IEnumerator StartAnimationIn(){
		if(Options.SoundEnabled)
		{
			source = Resources.Load<AudioSource>("EmblemInSound");
			source = Instantiate(source);
			source.Play();
		}
		int tier = Race.current.raceData.Tier;
		// The tutorial always uses tier 1's clips.
		if(Race.current.raceData.Variant == RaceVariant.Tutorial){
			tier = 1;
		}
		if(masterEmblem){
			anim.Play(string.Format("E06{0}", animInName));
			// Waits the clip's full length before asking raceControl to load the menu.
			yield return new WaitForSeconds(anim[string.Format("E06{0}", animInName)].length);
			
		}
		else{
			anim.Play(string.Format("E0{0}{1}", tier, animInName));
			yield return new WaitForSeconds(anim[string.Format("E0{0}{1}", tier, animInName)].length);
		}
		
		raceControl.StartLoadMenu();
	}

	void PlayOutSound()
	{
		if(Options.SoundEnabled)
		{
			source = Resources.Load<AudioSource>("EmblemOutSound");
			source = Instantiate(source);
			source.Play();
		}
	}

    IEnumerator MenuOutAnimation(int tier)
    {
		PlayOutSound();
		if(masterEmblem){
			anim.Play(string.Format("E06{0}", animMenuOutName));
			yield return new WaitForSeconds(anim[string.Format("E06{0}", animMenuOutName)].length);
			
		}
		else{
			anim.Play(string.Format("E0{0}{1}", tier, animMenuOutName));
			yield return new WaitForSeconds(anim[string.Format("E0{0}{1}", tier, animMenuOutName)].length);
		}
		
		// Clears the way for the code that waits on canGo once the menu-out clip has ended.
		BossEmblem.Instance.canGo = true;
    }
	
	/// <summary>
	/// Returns the out clip's length, so the caller can wait that long.
	/// </summary>
	public float AnimationOut(){
		PlayOutSound();
		int tier = Race.current.raceData.Tier;
		if(Race.current.raceData.Variant == RaceVariant.Tutorial){
			tier = 1;
		}
		if(masterEmblem){
			anim.Play(string.Format("E06{0}", animOutName));
			return anim[string.Format("E06{0}", animOutName)].length;
		}
		else{
			anim.Play(string.Format("E0{0}{1}", tier, animOutName));
			return anim[string.Format("E0{0}{1}", tier, animOutName)].length;
		}
	}

	public void AnimationIn(){
		// activate mirrors enabled state, so the coroutine is started only while this component is
		// enabled.
		if(activate)
		{
			StartCoroutine(StartAnimationIn());
		}
	}

    public void MenuOut(int tier)
    {
		if(activate)
		{
			StartCoroutine(MenuOutAnimation(tier));
		}
    }
}
