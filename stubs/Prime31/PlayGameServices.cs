// Stand-in for Prime31's Google Play Games plugin: never signed in; authenticate() ends in authenticationFailedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GPGPlayerInfo
    {
        public string name;
        public string avatarUri;
    }

    public class GPGSnapshot
    {
        public byte[] snapshotData;
    }

    public static class PlayGameServices
    {
        public static void authenticate()
        {
            // authenticationFailedEvent fires inside this call, while the Prime31 plugin raises
            // its authentication events later, when the Play Games sign-in ends.
            GPGManager.RaiseAuthenticationFailed();
        }

        public static bool isSignedIn()
        {
            return false;
        }

        /// <summary>Nobody is signed in, so the info is empty.</summary>
        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            return new GPGPlayerInfo();
        }

        public static void signOut()
        {
        }

        public static void showLeaderboards()
        {
        }

        public static void showAchievements()
        {
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            // The failure event fires at once with the leaderboard id; Prime31 reports a score's
            // outcome only after Play Games has answered.
            GPGManager.RaiseSubmitScoreFailed(leaderboardId);
        }

        public static void loadProfileImageForUri(string uri)
        {
        }

        public static void showShareDialog(string prefillText, string urlToShare)
        {
        }
    }

    public static class GPGManager
    {
        const string NotSignedIn = "Play Games player is not signed in";

        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action saveSnapshotSucceededEvent;
        public static event Action<string> saveSnapshotFailedEvent;
        public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static event Action<string> loadSnapshotFailedEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> submitScoreFailedEvent;

        internal static void RaiseAuthenticationFailed()
        {
            if (authenticationFailedEvent != null) authenticationFailedEvent(NotSignedIn);
        }

        internal static void RaiseSubmitScoreFailed(string leaderboardId)
        {
            if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, NotSignedIn);
        }
    }

    public class GPGSEventListener : MonoBehaviour
    {
    }
}
