/*
 * Keeps the race-end cameras and emblem across scene loads. InstatiateEmblem must run before
 * AnimateEnd, which shows the win or lose screen and later the emblem's in-animation. The
 * controller destroys itself once the emblem's out clip finishes, after a level other than index 4
 * loads or HideEmblem is called.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EndCameraController : MonoBehaviour {

	public Animation anim;
	public Camera cam;
    public Camera emblemCam;
    public RaceControl raceControl;
    public Transform emblemParent;
    public GameObject background;
	public float timeShowingVideoScreen;
    public GameObject winAnim;
	public GameObject loseAnimation;
	public bool win;
    public GameObject mainCamera;

    private GameObject activeEmblem;
    private int levelNumber = 5;

    void Awake()
    {
        win = false;
        DontDestroyOnLoad(this.gameObject);
        // Replaces the field's initial 5, so level 4 is the one that keeps the emblem.
        levelNumber = 4;
    }

    public void InstatiateEmblem()
    {
        GameObject emblemObject;
        // The tutorial uses tier 1's emblem; the master variant gets its own emblem, posed with
        // SpawnMaster.
        if (Race.current.raceData.Variant == RaceVariant.Tutorial){
			emblemObject = BossEmblem.Instance.SpawnEmblem("1", false);
		}else if(Race.current.raceData.Variant == RaceVariant.Master){
			emblemObject = BossEmblem.Instance.SpawnMasterEmblem();
			emblemObject.GetComponent<EmblemAnimScript>().SpawnMaster();
		}
		else{
			emblemObject = BossEmblem.Instance.SpawnEmblem(Race.current.raceData.Tier.ToString(), false);
		}

        emblemObject.transform.parent = emblemParent;
        emblemObject.transform.localPosition = Vector3.zero;
        emblemObject.transform.localRotation = Quaternion.identity;
        // The emblem's scale is fixed at 100 under emblemParent.
        emblemObject.transform.localScale = Vector3.one * 100;
        activeEmblem = emblemObject;

        EmblemAnimScript emblem = emblemObject.GetComponent<EmblemAnimScript>();
        emblem.background = background;
        emblem.cam = cam.gameObject;
        emblem.raceControl = raceControl;
    }

    IEnumerator AnimationIn()
	{
		BossEmblem.Instance.fromBossRace = false;
		cam.gameObject.SetActive(true);
		anim.Play();
		if(win){
			winAnim.SetActive(true);
		}
		else{
			loseAnimation.SetActive(true);
		}
		yield return new WaitForSeconds(timeShowingVideoScreen);
        emblemCam.gameObject.SetActive(true);

        // activeEmblem must already be set by InstatiateEmblem, or this line throws.
        if (activeEmblem.activeSelf)
            activeEmblem.GetComponent<EmblemAnimScript>().AnimationIn();
	}

	IEnumerator AnimationOut(){
		if(activeEmblem && activeEmblem.activeSelf) yield return new WaitForSeconds(activeEmblem.GetComponent<EmblemAnimScript>().AnimationOut());
		Destroy(this.gameObject);
	}

	public void AnimateEnd(){
		mainCamera.SetActive(false);
		// WaitForSeconds uses scaled time, so timeScale is reset to 1 or the coroutine's delay
		// would stall.
		Time.timeScale = 1;
		
		cam.gameObject.SetActive(true);
		StartCoroutine(AnimationIn());
	}

	public void HideEmblem(){
		StartCoroutine(AnimationOut());
	}

    void OnLevelWasLoaded(int level)
    {
        // Any level index other than 4 starts the hide sequence.
        if(level != levelNumber)
            HideEmblem();
    }

}
