/*
 * Runs the startup loading screen and holds back menu input and saves until it finishes. Awake
 * marks the object persistent and suppresses input; Start picks six status lines, then runs Load,
 * waits for the privacy policy to close, and waits for loadEnd before Autodestroy restores saves
 * and input. Load initialises the game, reports session analytics and, unless Google Drive is
 * used, loads the Menu scene and waits for the entry interstitial. With Google Drive,
 * LoadManualStart must be called to do that step, since only WaitForInterstitialCache sets
 * loadEnd. The bar goes from 0.1 to 0.4 in steps, from 0.4 to 0.6 with scene loading, and to 1
 * while waiting for the ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using MIVEFEN.Other.Info;

public class Loader : MonoBehaviour, IEscapeBackable
{
    public SpritableTextMeshPro waitLabel;
    public ProgressBar bar;
    public static Loader instance = null;
    /// <summary>
    /// Static flag not read here; other code can set it.
    /// </summary>
    public static bool allowGpsSignInAfterAd;

    public PrivacyPolicy privacyPolicy;

    private bool changedTextOnLoad = false;
    /// <summary>
    /// Set by the privacy policy's close event; WaitForPrivacyPolicy blocks until then.
    /// </summary>
    private bool policyReady;

    /// <summary>
    /// Set only at the end of WaitForInterstitialCache; Autodestroy waits on it.
    /// </summary>
    private bool loadEnd;

    /// <summary>
    /// Longest wait for the entry ad, in seconds.
    /// </summary>
    private float adLoadTimeout = 5f;

    /// <summary>
    /// Static, so the manual load can start only once per run, even if another Loader is created.
    /// </summary>
    private static bool loadManualStarted;
    private bool continueProcessed;

    private List<string> strings = new List<string>()
    {
        "Adding little tweaks...",
        "Adjusting aerodynamics...",
        "Adjusting compression ratio...",
        "Blending colours...",
        "Checking for imperfections...",
        "Cleaning air vents...",
        "Cooling down turbochargers...",
        "Decreasing intake temperatures...",
        "Derusting metal plates...",
        "Drawing finish line...",
        "Refilling engine fluids...",
        "Filling oil...",
		"Getting crackers for celebration party...",
		"Importing boats...",
        "Loading the game...",
        "Polishing seat upholstery...",
		"Preparing a fireworks display...",
        "Refilling nitrous tank...",
        "Replacing filters...",
        "Replacing superchargers...",
		"Saving whales...",
        "Setting weight distribution...",
		"Shaving cats...",
        "Testing fuel efficiency...",
        "Testing the bass...",
        "Tuning engines...",
		"Watering horses..."
    };

    private List<string> usedStrings = new List<string>();

    

	// Use this for initialization
	void Awake () {
        // Subscribed in Awake so a close that comes before Start is not missed.
        PrivacyPolicy.onClosed += PrivacytPolicyClosed;
        instance = this;
        // -1 keeps the screen from sleeping while loading runs.
        Screen.sleepTimeout = -1;
        DontDestroyOnLoad(gameObject);
        MenuControl.InputSuppressedByLoader = true;
	}

	IEnumerator Start () {
        MenuControl.InputSuppressedByLoader = true;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // Takes six lines with PopRandom; the load stages show them in order by index 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            usedStrings.Add(strings.PopRandom());
        }

        // The three steps run strictly one after another, and each yields until the previous one
        // is done.
        yield return StartCoroutine("Load");
        yield return StartCoroutine("WaitForPrivacyPolicy");
        yield return StartCoroutine("WaitForAutodestroy");
        yield return null;
	}

	private IEnumerator WaitForAutodestroy()
	{
		while (!loadEnd)
		{
			yield return null;
		}

		Autodestroy();
	}

	private IEnumerator WaitForPrivacyPolicy()
	{
		while (!policyReady)
		{
			yield return null;
		}

		// Half-second pause after the policy closes before the loader can go away.
		yield return new WaitForSeconds(0.5f);
	}

	public void EscapeButtonAction()
	{
	}

	private void OnDestroy()
	{
		EscapeButtonHandler.Deregister(this);
        instance = null;
	}

    /// <summary>
    /// Closing the entry ad releases input only through ContinueWithLoad's checks.
    /// </summary>
    public void EntryAdClosed()
    {
        ContinueWithLoad();
    }

	private IEnumerator Load()
	{
		bar.Set(0.1f);
        waitLabel.SetText(usedStrings[0]);
	    // Each yield lets a frame draw, so the bar and label update before the next blocking init
	    // call.
	    yield return null;
        Global.Init();

	    // Saves stay suppressed from here until Autodestroy.
	    SaveManager.Instance.SuppressSaves = true;
	    
        bar.Set(0.2f);
        waitLabel.SetText(usedStrings[1]);
        yield return null;
        Global.LateInit();

        bar.Set(0.4f);
        waitLabel.SetText(usedStrings[2]);
        yield return null;

        ReportToAnalytics();

        if (GameSessionInfo.IsFirst())
        {
            CreationHelper.SpawnScriptInstance<FirstSessionAnalyticsTimer>(PersistentAnchor.Get());
        }

        yield return null;

        // With Google Drive this step is left to LoadManualStart, and Load ends without setting
        // loadEnd.
        if (!GameServices.useGoogleDrive)
        {
            AsyncOperation asyncOp = Application.LoadLevelAsync("Menu");
            while (!asyncOp.isDone)
            {
                yield return null;

                // The label changes once, when scene loading passes halfway.
                if (!changedTextOnLoad && asyncOp.progress > 0.5f)
                {
                    changedTextOnLoad = true;
                    waitLabel.SetText(usedStrings[3]);
                }

                // Maps scene progress 0 to 1 onto the bar range 0.4 to 0.6.
                bar.Set(0.4f + asyncOp.progress * 0.2f);
            }
            yield return StartCoroutine("WaitForInterstitialCache");
        }
	}

    public void LoadManualStart()
    {
        if (loadManualStarted) return;
        loadManualStarted = true;
        StartCoroutine("LoadManual");
    }

    /// <summary>
    /// Same scene load and ad wait as the end of Load, started on request.
    /// </summary>
    private IEnumerator LoadManual()
    {
        AsyncOperation asyncOp = Application.LoadLevelAsync("Menu");
        while (!asyncOp.isDone)
        {
            yield return null;

            if (!changedTextOnLoad && asyncOp.progress > 0.5f)
            {
                changedTextOnLoad = true;
                waitLabel.SetText(usedStrings[3]);
            }

            bar.Set(0.4f + asyncOp.progress * 0.2f);
        }
        yield return StartCoroutine("WaitForInterstitialCache");
    }

    private IEnumerator WaitForInterstitialCache()
    {
        waitLabel.SetText(usedStrings[4]);
	    float timeout = adLoadTimeout;

        // If no entry ad is expected, the bar jumps straight to full.
        if (AdManagerExample.ShouldWaitForEntry())
        {
            // Waits until the ad is ready, the 5-second timeout runs out, or the ad is no longer
            // wanted.
            while (!AdManagerExample.IsInterstitialReady() && timeout > 0 && AdManagerExample.ShouldWaitForAd())
            {
                // The bar fills with elapsed time: with 2.5 of 5 seconds left it shows 0.6 + 0.4 ×
                // 0.5 = 0.8.
                bar.Set(0.6f + 0.4f * (1f - timeout / adLoadTimeout));
                timeout -= Time.deltaTime;
                yield return null;
            }

            // The show attempt runs only if the ad is still wanted after the wait.
            if (AdManagerExample.ShouldWaitForAd())
            {
                if (AdManagerExample.IsInterstitialReady()) { }
                if (AdManagerExample.TryShowEntryInterstitial()) { }
            }
            yield return null;
        }


        bar.Set(1);
        waitLabel.SetText(usedStrings[5]);
        loadEnd = true;
    }

    private void PrivacytPolicyClosed(bool arg0)
    {
        policyReady = true;
    }

    /// <summary>
    /// Needs the first cloud snapshot to be processed, and then runs once per loader; later calls
    /// return early.
    /// </summary>
    public void ContinueWithLoad()
    {
        if (!GameServices.firstSnapshotProcessed) return;
        if (continueProcessed) return;
        continueProcessed = true;

        if (InstantVideo.instance != null)
        {
            InstantVideo.instance.Refresh();
        }

        MenuControl.InputSuppressedByLoader = false;
    }

    private void ReportToAnalytics()
    {
        Dictionary<string, object> analytics = new Dictionary<string, object>();
        // Later sessions send two events, basic and spending or shift totals; the first session
        // queues one pending event instead.
        if (GameSessionInfo.sessionNumber > 1)
        {
            string loader_event = "session_start_basic";
			analytics = new Dictionary<string, object>();
			analytics.Add("entry_hour", GetAnalyticsTime());
            analytics.Add("burned_fuel", ProfileData.TotalUsedFuel);
			analytics.Add("equipped_car_id", "c" + CarManager.Instance.CurrentPlayerCarId);
			analytics.Add("facebook_connected", Prime31.FacebookCombo.isSessionValid());
            analytics.Add("current_tier", "T" + RaceManager.Instance.UnlockedTier);
            analytics.Add("previous_session_number", GameSessionInfo.sessionNumber - 1);
            analytics.Add("session_number", GameSessionInfo.sessionNumber);
            if(!string.IsNullOrEmpty(Notifications.LaunchNotifId))
                analytics.Add("notif_id", Notifications.LaunchNotifId);

            Analytics.ReportEvent(loader_event, analytics);

			loader_event = "session_start_adv";

			analytics = new Dictionary<string, object>();
			analytics.Add("spend_silver_upgrades", ProfileData.TotalUpgradeCash);
			analytics.Add("spend_gold_upgrades", ProfileData.TotalUpgradePremium);
			analytics.Add("spend_silver_cars", ProfileData.TotalCarCash);
			analytics.Add("spend_gold_cars", ProfileData.TotalCarPremium);
			analytics.Add("total_early", ProfileData.TotalEarlyShifts);
			analytics.Add("total_perfect", ProfileData.TotalPerfectShifts);
			analytics.Add("total_late", ProfileData.TotalLateShifts);

            Analytics.ReportEvent(loader_event, analytics);
        }
        else
        {
            string loader_event = "1st_session_start";

            analytics = new Dictionary<string, object>();
            analytics.Add("loader", 1);
            Analytics.AddPendingEvent(loader_event, analytics);
        }
    }

    private string GetAnalyticsTime()
    {
        int min = DateTime.Now.Minute;
        // From minute 1 onward the next hour is used: 14:30 gives 15 and the bucket "14-15", 23:10
        // gives 0 and "23-0".
        int timeInt = min >= 1 ? DateTime.Now.AddHours(1).Hour : DateTime.Now.Hour;

        // Hours 1 to 3 group as "0-3" and 4 to 5 as "3-5"; any other hour h becomes "h-1 to h".
        switch (timeInt) {
            case 1: 
            case 2:
            case 3: return "0-3"; 
            case 4: 
            case 5: return "3-5";
            case 0:
            case 24: return "23-0";
            default: return (timeInt-1) + "-" + timeInt;
        }
    }

    /// <summary>
    /// Reverses the loader's suppressions, turns promo display on, then removes the persistent
    /// loader object.
    /// </summary>
    private void Autodestroy()
    {
        SaveManager.Instance.SuppressSaves = false;
        InstantVideo.CanShowPromo(true);
        MenuControl.InputSuppressedByLoader = false;
        if (gameObject != null)
        {
	        Destroy(gameObject);
        }
    }
}
