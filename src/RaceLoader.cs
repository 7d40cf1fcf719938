/*
 * Spawns a persistent loader, using the boss prefab for Boss races. The loader first loads an
 * intermediate scene asynchronously and then loads the game level from it. `Start` keeps the
 * loader across scene loads, lowers the background loading priority and starts `LoadCoro`. When
 * the intermediate scene arrives, `OnLevelWasLoaded` frees menu sprites and unused assets, runs
 * garbage collection and continues to the level. `Update` acts as a fallback after 10 seconds.
 * `Hide` destroys the loader and raises `LoaderHidden`.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RaceLoader : MonoBehaviour
{
	private const string NormalPrefabPath = "Prefabs/RaceLoaders/RaceLoader";
	private const string BossPrefabPath = "Prefabs/RaceLoaders/BossRaceLoader";
	// Properties
	public static RaceLoader instance;
	public SpriteRenderer background;

	// Global delegates
	public static event System.Action LoaderHidden;

	// References
	public bool isLoaded;
	private string intersceneName = "IntersceneLoader";

	// Fields
	private float timeOnInterscene;
	private float timeNotOnInterscene;
	private string lastScene;
	private bool startedLoading;
	private Sequence seq;

	private DebugLoaderWatchdog watchdog;

	protected float progress;
	public GameObject parent;

	// Static methods
	public static void LoadMap(float delay) {
		// Waits `delay` seconds, then calls the overload below.
		DOTween.Sequence ()
			.AppendInterval(delay)
			.OnComplete(LoadMap);
	}

	public static void LoadMap() {
		// `Race.current` must already be set.
		if (Race.current.RaceVariant == RaceVariant.Boss) {
			instance = CreationHelper.Spawn<BossRaceLoader>(BossPrefabPath, new Vector3());
		} else {
			instance = CreationHelper.Spawn<RaceLoader>(NormalPrefabPath, new Vector3());
		}

	}

	// Details
	public virtual void Setup() {

	}

	// MonoBehaviour methods
	void Start() {
		watchdog = CreationHelper.SpawnScriptInstance<DebugLoaderWatchdog>();
		watchdog.name = "WD" + Time.time;
		Setup ();
		DontDestroyOnLoad(gameObject);
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		StartCoroutine(LoadCoro());

		// Repeats a 3-second interval forever, independent of time scale, until `Hide` kills it.
		seq = DOTween.Sequence ()
			.AppendInterval(3f)
			.OnStepComplete(() => {
			})
			.SetLoops(-1)
			.SetUpdate(true);
	}

	void Update() {

		// While the loading level is up
		if (Application.loadedLevelName == intersceneName) {
			timeOnInterscene += Time.deltaTime;

			// Fallback: if the intermediate scene has been showing for more than 10 seconds and no
			// load has started, the load starts here.
			if (timeOnInterscene > 10f) {
				if (!startedLoading) {
					ContinueLoad();
				}
			}
			timeNotOnInterscene = 0f;
		} else {

			if (Application.loadedLevelName != lastScene) {
				lastScene = Application.loadedLevelName;
				timeNotOnInterscene = 0f;
			}
			
			timeNotOnInterscene += Time.deltaTime;
		}
	}

	void OnLevelWasLoaded(int levelIndex) {
		if (Application.loadedLevelName == intersceneName) {
			MenuSprites.CleanUp();
			Resources.UnloadUnusedAssets();
			System.GC.Collect(); 

			ContinueLoad();
		}
	}

	IEnumerator LoadCoro() {
		var step = TutorialManager.Instance.Step;
		// During the three early tutorial steps the boss emblem wait is skipped. Otherwise the
		// loader waits until `canGo` is true.
		if(!(step == TutorialStep.SoloRace || step == TutorialStep.InitialOpponentRace || step == TutorialStep.InitialOpponentRaceLost)) {
			while (!(BossEmblem.Instance.canGo)) {
				yield return null;
			}
		}
		
		AsyncOperation load = Application.LoadLevelAsync (intersceneName);
		while (!load.isDone) {
			yield return null;
		}
	}

	void ContinueLoadAfterDelay() {
		ContinueLoad();
	}

	void ContinueLoad() {
		startedLoading = true;    
		// The next level is always this one scene.
		string nextLevel="Game_ChinaTown";
		StartCoroutine(LoadLevelWithAnimation(nextLevel));
	}

	protected virtual void PlayLector() {
	}

	IEnumerator LoadLevelWithAnimation(string levelName) {
		PlayLector();
		progress = 0f;

		AsyncOperation load = Application.LoadLevelAsync (levelName);
		while (!load.isDone) {
			// Exposes load progress from 0 to 1 to subclasses.
			progress = load.progress;
			yield return null;
		}
	}

	public virtual void GameLoaded() {
		isLoaded = true;
	}

	public virtual void GameLoadedAfterDelay(float delay) {
		this.Reinvoke(GameLoaded, delay);
	}

	public virtual void Hide()
	{
		// Destroy takes effect at the end of the frame, so killing `seq` and raising the event
		// below still run.
		GameObject.Destroy(gameObject);
		seq.Kill ();

		if (LoaderHidden != null) {
			LoaderHidden();
		}
	}

	void OnDestroy() {
		if (watchdog) {
			watchdog.Kill();
		}
	}

	// Labels
	void HideAction() {
		Hide();
	}

	string GetTag() {
		return "[RaceLoader] ";
	}
}
