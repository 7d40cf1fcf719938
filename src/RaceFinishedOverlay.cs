/*
 * Post-race overlay that survives scene loads. It plays a short car-and-spin animation with a win
 * or loss picture, then loads the IntersceneLoader scene, frees unused assets there and continues
 * asynchronously to Menu or, after a boss race that was not quit, AfterBossLoader. Once one of
 * those scenes loads, it destroys itself unless the race was forfeited and
 * AdManagerExample.CameBackFromGame returns true. Update forces the next load if the loader scene
 * stays up for more than ten seconds.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class RaceFinishedOverlay : MonoBehaviour
{
    public Transform car;
    public Transform carFromPoint;
    public Transform carToPoint;
    public Transform spinGroup;
    public GameObject winGroup;
    public GameObject loseGroup;
    public GameObject loader;

    public bool win;
    System.Action onComplete;
    bool hasQuit = false;

    //To hide to loading screen if stuck
    float timeOnInterscene = 0f;
    float timeNotOnInterscene = 0f;
    string lastScene;
    bool menuLoadStarted = false;

    public SpriteRenderer resultPic;
    public Sprite loseSprite;
    public Sprite winSprite;
    public Sprite loseDailySprite;
    public Sprite winDailySprite;
    public float dailyScale;
    public float dailyRotation;
    public bool isDaily;

    public static RaceFinishedOverlay Create(bool isDaily) {
        // Daily races get a rescaled and rotated result picture.
        RaceFinishedOverlay overlay = CreationHelper.Spawn<RaceFinishedOverlay>("Prefabs/RaceFinishedOverlay", Vector3.zero);
        
        if (isDaily) {
            overlay.SetForDaily();
        }
        return overlay;
    }

    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    public void PlayForWin(System.Action onComplete, float delay) {
        // The stored completion action is Load, so the animation ends in the switch to the loader
        // scene; the overlay stays hidden until Play runs after delay.
        this.onComplete = Load;
        win = true;
        resultPic.sprite = isDaily ? winDailySprite : winSprite;
        resultPic.gameObject.SetActive(false);
        SetActive(false);
        this.Invoke(Play, delay);      
    }

    public void PlayForLoss(System.Action onComplete, float delay) {
        this.onComplete = Load;
        win = false;
        resultPic.sprite = isDaily ? loseDailySprite : loseSprite;
        resultPic.gameObject.SetActive(false);
        SetActive(false);
        this.Invoke(Play, delay);      
    }

    public void PlayForQuit(System.Action onComplete, float delay) {
        // hasQuit makes ContinueLoading go to Menu even after a boss race.
        hasQuit = true;
        PlayForLoss(onComplete, delay);
    }

    void SetForDaily() {
        isDaily = true;
        Transform resultT = resultPic.transform;
        resultT.localScale *= dailyScale;
        resultT.SetLocalEulerZ(dailyRotation);
    }

    public void Show() {
        SetActive(true);
    }   

    public void Play() {
        SetActive(true);
        resultPic.gameObject.SetActive(false);
        car.localPosition = carFromPoint.localPosition;
        GameObject effectHolder = null;        
        DontDestroyOnLoad(effectHolder);

        Sequence sequence = DOTween.Sequence();
        // The car moves to its end point over 0.5 s after a 0.1 s delay while the spin group turns
        // and grows to 1.2× in parallel; SetUpdate(true) runs the sequence independently of
        // Time.timeScale.
        sequence.Append(car.DOLocalMove(carToPoint.localPosition, 0.5f).SetEase(Ease.OutQuad).SetDelay(0.1f));
        sequence.Join(spinGroup.DOLocalRotate(new Vector3(0f, 0f, -4f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InQuad));
        sequence.Join(spinGroup.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.InQuad));
        sequence.SetUpdate(true);
        sequence.Play();     
        // The frame rate is capped at 30 during the animation; Completed, at 0.6 s, restores 60
        // and resets timeScale to 1 before calling the stored action.
        Application.targetFrameRate = 30;
        this.Invoke(ShowResult, 0.25f);
        this.Invoke(Completed, 0.6f);

        AmbientAudio.Instance.Reset();
    }

    void ShowResult() {
        resultPic.gameObject.SetActive(true);
    }

    void Completed() {
        Application.targetFrameRate = 60;
        Time.timeScale = 1f;
        if (onComplete != null) {
            onComplete();
        }
    }

    public void Load() {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Application.LoadLevel("IntersceneLoader");
    }

    void OnLevelWasLoaded(int levelIndex) {
        // Arriving at the loader scene triggers asset unloading and a garbage collection before
        // the next load begins.
        if (Application.loadedLevelName == "IntersceneLoader") {
            ClearUnused();
        } else if (Application.loadedLevelName == "Menu" || Application.loadedLevelName == "AfterBossLoader") {

            // For a forfeited race where CameBackFromGame returns true, the overlay stays alive
            // until something such as InterstitialAdClosed calls GoNext.
            if (Race.current.forfeited) {
                if (!AdManagerExample.CameBackFromGame()) {
                    this.GoNext();
                }
            } else {
                Destroy(gameObject);    
            }            
        }
    }

    void InterstitialAdClosed() {
        GoNext();   
    }

    void GoNext() {       
        
        
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update() {
        //At intersceneLoader can we can be sometimes for a long time here so we must continue after some time
        if (Application.loadedLevelName == "IntersceneLoader") {
            timeOnInterscene += Time.deltaTime;
            // menuLoadStarted, set by ContinueLoading, keeps this fallback from starting a second
            // load.
            if (timeOnInterscene > 10f && menuLoadStarted == false) {
                CancelInvoke();
                ContinueLoading();
            }
            timeNotOnInterscene = 0f;
        } else {
            //If navigating to onother scene return start the counter
            if (Application.loadedLevelName != lastScene) {
                // The off-loader timer restarts whenever the active scene changes.
                lastScene = Application.loadedLevelName;
                timeNotOnInterscene = 0f;
            }
            timeNotOnInterscene += Time.deltaTime;
        }
    }

    void ClearUnused() {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        ContinueLoading();
    }

    void ContinueLoading() {
        menuLoadStarted = true;
        if (Race.current.RaceVariant == RaceVariant.Boss && !hasQuit) {
            Application.LoadLevelAsync("AfterBossLoader");
        } else {
            Application.LoadLevelAsync("Menu");            
        }
    }

    void OnDestroy() {       
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    string GetTag() {
        return "[RaceFinishedOverlay] ";
    }
}
