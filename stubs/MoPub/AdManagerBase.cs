// Stand-in for the MoPub ad wrapper (MIVEFEN.MoPubLib): no ad is ever ready or shown, so no ad event is raised.
using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.MoPubLib
{
    public class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
    {
        static T current;

        public static event Action RewardedVideoReceivedRewardEvent;
        public static event Action RewardedVideoReceivedEvent;
        public static event Action RewardedVideoReceiveFailedEvent;
        public static event Action RewardedVideoDismissedEvent;
        public static event Action RewardedVideoShownEvent;
        public static event Action RewardedVideoFailedToPlayEvent;
        public static event Action InterstitialDismissedEvent;
        public static event Action<bool> NetworkStateChangedEvent;

        protected static int gameCount;

        /// <summary>The manager the game spawned (the same object the subclass keeps).</summary>
        public static T Instance
        {
            get
            {
                if (current == null) current = FindObjectOfType<T>();
                return current;
            }
        }

        public virtual void Init()
        {
        }

        protected void Init(int adRotationCounter, string entryAdUnitId, string ingameAdUnitId, string rewardedAdUnitId,
            string nativeAdUnitId, string bannerAdUnitId, bool locationEnabled, bool testMode, bool childDirected, bool underAgeOfConsent)
        {
            current = (T)this;
        }

        public void RequestIngameInterstitial()
        {
        }

        public static bool IsInterstitialReady()
        {
            return false;
        }

        public static void ShowInGameInterstitial()
        {
        }

        public static bool TryShowEntryInterstitial()
        {
            return false;
        }

        public static bool IsRewardedVideoReady()
        {
            return false;
        }

        public static void ShowRewardedVideo()
        {
        }

        public static void DestroyBanner()
        {
        }

        public static void CreateStandardBanner()
        {
        }
    }

    public class LoaderBase<T> : MonoBehaviour where T : LoaderBase<T>
    {
        Action onEnd;
        string sceneName;

        public void SetEntryParameters(Action onEnd, float adTimeout, string sceneName, bool autoShowEntry)
        {
            this.onEnd = onEnd;
            this.sceneName = sceneName;
        }

        /// <summary>Loads the scene; no entry ad becomes ready, so the loader ends right after.</summary>
        public IEnumerator StartLoading()
        {
            AsyncOperation op = Application.LoadLevelAsync(sceneName);
            while (!op.isDone) yield return null;
            if (onEnd != null) onEnd();
        }
    }
}
