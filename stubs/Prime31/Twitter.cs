// Stand-in for Prime31's Twitter plugin: never logged in; a status update ends in the request-failed event.
using System;
using UnityEngine;

namespace Prime31
{
    public static class TwitterCombo
    {
        public static void init(string consumerKey, string consumerSecret)
        {
        }

        public static bool isLoggedIn()
        {
            return false;
        }

        public static void showLoginDialog()
        {
        }

        public static void postStatusUpdate(string status)
        {
            // requestDidFailEvent fires inside this call, while Prime31 raises its request events
            // only after Twitter has answered.
            TwitterManager.RaiseRequestFailed();
        }

        public static void postStatusUpdate(string status, string pathToImage)
        {
            TwitterManager.RaiseRequestFailed();
        }
    }

    public static class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<string> requestDidFailEvent;

        internal static void RaiseRequestFailed()
        {
            if (requestDidFailEvent != null) requestDidFailEvent("Twitter user is not logged in");
        }
    }

    public class TwitterEventListener : MonoBehaviour
    {
    }
}
