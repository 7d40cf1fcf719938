// Stand-in for Prime31's Facebook plugin: nobody is ever signed in; logins, shares and graph calls end in failure.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class FacebookMeResult
    {
        public string name;
    }

    public class FacebookGameRequestContent
    {
        public string message;
        public string title;
        public string data;
        public string objectId;
        public List<string> recipients;
    }

    public class Facebook
    {
        internal const string NotSignedIn = "Facebook session is not valid";

        public static readonly Facebook instance = new Facebook();

        /// <summary>No token is ever granted here.</summary>
        public string appAccessToken { get; private set; }

        public void graphRequest(string path, Action<string, object> completionHandler)
        {
            graphRequest(path, HTTPVerb.GET, null, completionHandler);
        }

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            graphRequest(path, verb, null, completionHandler);
        }

        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            // Here the handler runs at once with the not-signed-in error, before graphRequest
            // returns; Prime31 answers only after its web request to the graph has ended.
            if (completionHandler != null) completionHandler(NotSignedIn, null);
        }

        public void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            if (completionHandler != null) completionHandler(NotSignedIn, null);
        }

        /// <summary>
        /// The handler is never called here, whereas Prime31 calls it back when the token request
        /// ends.
        /// </summary>
        public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
        {
        }

        public void getSessionPermissionsOnServer(Action<string, List<string>> completionHandler)
        {
            if (completionHandler != null) completionHandler(NotSignedIn, null);
        }

        public void postImage(byte[] image, string message, Action<string, object> completionHandler = null)
        {
            if (completionHandler != null) completionHandler(NotSignedIn, null);
        }

        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            if (completionHandler != null) completionHandler(null);
        }
    }

    public static class FacebookCombo
    {
        public static void init()
        {
        }

        public static bool isSessionValid()
        {
            return false;
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            // loginFailedEvent fires inside this call, whereas Prime31 raises its login events
            // only once the native login flow has ended.
            FacebookManager.RaiseLoginFailed();
        }

        public static void loginWithPublishPermissions(string[] permissions)
        {
            FacebookManager.RaiseLoginFailed();
        }

        public static void showFacebookShareDialog(Dictionary<string, object> parameters)
        {
            FacebookManager.RaiseShareDialogFailed();
        }

        public static void showGameRequestDialog(FacebookGameRequestContent content)
        {
        }

        public static void logEvent(string eventName, Dictionary<string, object> parameters = null)
        {
        }

        public static void logPurchaseEvent(double value, string currency, Dictionary<string, object> parameters = null)
        {
        }
    }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<string> shareDialogSucceededEvent;
        public static event Action<P31Error> shareDialogFailedEvent;

        internal static void RaiseLoginFailed()
        {
            if (loginFailedEvent != null) loginFailedEvent(new P31Error(Facebook.NotSignedIn));
        }

        internal static void RaiseShareDialogFailed()
        {
            if (shareDialogFailedEvent != null) shareDialogFailedEvent(new P31Error(Facebook.NotSignedIn));
        }
    }

    public class FacebookEventListener : MonoBehaviour
    {
    }
}
