/*
 * Decides when the game shows full-screen and rewarded-video ads, on top of a generic base ad
 * manager. InitInternal spawns one persistent instance, and Init hands the base class ad unit ids
 * read from ParameterManager, subscribes to reward and lifecycle events, then calls LateInit.
 * LateInit keeps the object across scene loads and runs ConfigureAdSystem, which sets the static
 * counters from the player's total used fuel. CameBackFromGame reads those counters after each
 * finished game to decide when to prefetch and when to show an in-game interstitial. All of these
 * share the static fields, and with every counter at zero no interstitial is ever shown.
 */
using System;
using MIVEFEN.ProjectPluginParameters;
using MIVEFEN.MoPubLib;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManagerExample : AdManagerBase<AdManagerExample>
{
    /// <summary>
    /// Number of games between interstitials once the first one has started. base.Init receives its
    /// value at that moment, which on first startup is still 0 because ConfigureAdSystem only runs
    /// later, in LateInit.
    /// </summary>
    static int adRotationCounter = 0;
    /// <summary>
    /// Number of games before the first interstitial, used until adsStarted becomes true.
    /// </summary>
    static int adStartCounter = 0;
    /// <summary>
    /// Set by ConfigureAdSystem for players with 50 or more used fuel. It triggers the entry ad
    /// request, is returned by ShouldWaitForEntry, and also suppresses the interstitial prefetch
    /// when the OS major version is 9 or higher.
    /// </summary>
    static bool entryAdEnabled = false;
    /// <summary>
    /// Cap on interstitials shown: 0 turns them off and int.MaxValue leaves them effectively
    /// unlimited.
    /// </summary>
    static int adsPerSession = 0;
    static bool adsStarted = false;
    /// <summary>
    /// Only ever incremented here and compared against adsPerSession.
    /// </summary>
    static int shownAdsCounter = 0;
    static bool configFirstPassed = false;
    public static bool isAdShowing = false;
    /// <summary>
    /// Latch so that RequestEntryAd marks the entry ad as requested only once per run.
    /// </summary>
    static bool entryRequested = false;

    private static AdManagerExample instance = null;

    private static string LogTag
    {
        get
        {
            return "[AdManager]";
        }
    }

    /// <summary>
    /// Must run before RequestForEntry or ConfigureAdSystem, since both dereference instance.
    /// </summary>
    public static void InitInternal()
    {
        instance = CreationHelper.SpawnScriptInstance<AdManagerExample>(PersistentAnchor.Get());
        instance.Init();
    }


    public override void Init()
    {
        AdManagerBase<AdManagerExample>.RewardedVideoReceivedRewardEvent += AdManagerExample_RewardedVideoReceivedRewardEvent;

        String entAdUnitId = ParameterManager.Instance.Get("ads_mopub_fs_entry");
        String ingameAdUnitId = ParameterManager.Instance.Get("ads_mopub_fs_ingame");
        String rewardedAdUnitId = ParameterManager.Instance.Get("ads_mopub_fs_video");
        String nativeAdUnitId = "";
        String bannerAdUnitId = "";
        bool locationEnabled = true;
        bool testMode = false;
		
		//Consent
		bool childDirected = false;
		bool underAgeOfConsent = false;
		
		base.Init(adRotationCounter, 
					entAdUnitId, 
					ingameAdUnitId,
					rewardedAdUnitId,
					nativeAdUnitId,
					bannerAdUnitId,
					locationEnabled,
					testMode,
		childDirected, underAgeOfConsent);

        // Lifecycle handlers are attached after base.Init so that LateInit, and with it the first
        // entry ad request, runs with listeners already in place.
        ListenToRewardedVideoEvents();
        instance.LateInit();
    }

    private void AdManagerExample_RewardedVideoReceivedRewardEvent()
    {
        // Each granted rewarded-video reward adds one fuel.
        PlayerData.AddFuel(1);
    }

    public static void RequestForEntry()
    {
        instance.RequestEntryAd();
    }

    /// <summary>
    /// Called after a game ends and returns true only when an interstitial was actually shown.
    /// Example with 40 used fuel (start counter 3): after game 2 the ad is prefetched; after game 3
    /// it is shown if ready, and gameCount goes back to 0.
    /// </summary>
    public static bool CameBackFromGame()
    {
        bool res = false;

        int ad_count = adStartCounter;

        if (adsStarted)
            ad_count = adRotationCounter;

        if (ad_count != 0 && shownAdsCounter < adsPerSession )
        {
            gameCount++;

            // The OS string is split on spaces. On iOS the second token holds the version;
            // elsewhere the third does, so "12.4" gives major version 12.
            string os = SystemInfo.operatingSystem;
            string[] os_version = os.Split(' ');
            string[] os_number;

            if (os_version[0] == "iOS")
            {
               os_number = os_version[1].Split('.');
            }
            else
            {
               os_number = os_version[2].Split('.');


            }
            int res_num = 8;

            // If parsing fails, TryParse writes 0, which passes the "below 9" check that follows.
            int.TryParse(os_number[0], out res_num);

            // The ad is prefetched one game before it is due, so it has time to load.
            if (gameCount == ad_count - 1)
            {
                if (!entryAdEnabled || res_num < 9)
                {
                    if (ShouldWaitForAd())
                    {
                        instance.RequestIngameInterstitial();
					}
                }
               
            }

            // When the ad is not ready, the result drops back to false, but adsStarted is still
            // set and gameCount is still reset. The next attempt therefore waits a full rotation.
            if (gameCount >= ad_count)
            {
                res = true;
                adsStarted = true;

                if (IsInterstitialReady() && ShouldWaitForAd())
                {
                    ShowInGameInterstitial();
                    shownAdsCounter = shownAdsCounter + 1;

                }
                else
                {
                    res = false;
                }

                gameCount = 0;
            }
        }

        return res;
    }

    public static bool IsVideoAdReady()
    {
        return IsRewardedVideoReady();
    }

    /// <summary>
    /// Attaches the rewarded-video, network and interstitial handlers. Most of these handlers are
    /// empty; the dismiss handlers schedule RefreshRewardedVideo.
    /// </summary>
    void ListenToRewardedVideoEvents()
    {
        RewardedVideoReceivedEvent += RewardedVideoReceived;
        RewardedVideoReceiveFailedEvent += RewardedVideoReceiveFailed;
        RewardedVideoDismissedEvent += RewardedVideoDismissed;
        RewardedVideoShownEvent += RewardedVideoShown;
        RewardedVideoFailedToPlayEvent += RewardedVideoFailedToPlay;
        NetworkStateChangedEvent += NetworkStateChanged;
        InterstitialDismissedEvent += InterstitialDismissed;
    }


    public static bool AdsEnabled
    {
        get
        {
            // Premium players get no ads; both ShouldWaitForAd and RequestEntryAd depend on this.
            return !PlayerData.IsPremium();
        }
    }

    public static bool ShouldWaitForEntry()
    {
        return entryAdEnabled;
    }

    public static bool ShouldWaitForAd()
    {
        return Device.IsConnected() && AdsEnabled;
    }


    private void RewardedVideoReceived()
    {
    }

    private void RewardedVideoReceiveFailed()
    {
    }

    private void RewardedVideoDismissed()
    {
        // Invoke looks up the method by name string, so renaming RefreshRewardedVideo breaks this
        // call and the CancelInvoke in ResetStateForVungle.
        Invoke("RefreshRewardedVideo", 2f);
    }

    private void RewardedVideoShown()
    {
    }

    private void RewardedVideoFailedToPlay()
    {
    }
    

    /// <summary>
    /// Drops the banner when connectivity is lost and recreates it on reconnect, except while the
    /// scene named "GameSceneExample" is active.
    /// </summary>
    private void NetworkStateChanged(bool connectionAvailable)
    {
        if (!connectionAvailable)
        {
            DestroyBanner();
        }
        else
        {
            if (!SceneManager.GetActiveScene().name.Equals("GameSceneExample"))
            {
                CreateStandardBanner();

            }
        }
    }

    private void RefreshRewardedVideo()
    {
    }

    private void InterstitialDismissed()
    {
        Invoke("RefreshRewardedVideo", 2f);
    }

    private void ResetStateForVungle()
    {
        
        CancelInvoke("RefreshRewardedVideo");
    }


    /// <summary>
    /// Maps used fuel to ad tiers: below 30 no ads; 30–49 every 3 games with no entry ad; 50 and
    /// above every 2 games with an entry ad. When ProfileData reports 0, the value falls back to
    /// the "fused" preference, so 45 stored there yields the 3/3 tier. The chosen value is then
    /// written back to that preference.
    /// </summary>
    public static void ConfigureAdSystem()
    {

        long res = ProfileData.TotalUsedFuel;

        if (res == 0)
            res = System.Convert.ToInt64(PlayerPrefs.GetString("fused", "0"));



        if (res < 30)
        {
            entryAdEnabled = false;
            adsPerSession = 0;
            adStartCounter = 0;
            adRotationCounter = 0;

        }else
        if (res >= 30 && res < 50)
        {
            entryAdEnabled = false;
            adsPerSession = int.MaxValue;
            adStartCounter = 3;
            adRotationCounter = 3;

        }else  if (res >= 50 && res < 70)
        {
            entryAdEnabled = true;
            adsPerSession = int.MaxValue;
            adStartCounter = 2;
            adRotationCounter = 2;

        }else if (res >= 70 && res < 130)
        {
            entryAdEnabled = true;
            adsPerSession = int.MaxValue;
            adStartCounter = 2;
            adRotationCounter = 2;

        }else if (res >= 130)
        {
            entryAdEnabled = true;
            adsPerSession = int.MaxValue;
            adStartCounter = 2;
            adRotationCounter = 2;
        }

        PlayerPrefs.SetString("fused", res.ToString());
        PlayerPrefs.Save();

        if (!configFirstPassed)
        {
            configFirstPassed = true;
        }

        if (entryAdEnabled)
        {
            instance.RequestEntryAd();
        }
    }


    /// <summary>
    /// Only sets the latch: later calls, and calls made while ads are disabled, do nothing.
    /// </summary>
    void RequestEntryAd()
    {
        if (AdsEnabled && !entryRequested)
        {
            entryRequested = true;
        }
    }


    void LateInit()
    {
        // Keeps the ad manager across scene changes before the first configuration runs.
        DontDestroyOnLoad(gameObject);
        ConfigureAdSystem();
    }
}
