using System;
using UnityEngine;

namespace MIVEFEN.Other.Info
{
    /// <summary>
    /// The privacy policy screen. onClosed is raised once the player has accepted it, or at start
    /// when it was accepted before (kept in PlayerPrefs); the argument tells that it is accepted.
    /// Raised in Start, after every Awake, so the Loader has subscribed.
    /// </summary>
    public class PrivacyPolicy : MonoBehaviour
    {
        const string AcceptedKey = "PrivacyPolicyAccepted";

        public static event Action<bool> onClosed;

        void Start()
        {
            if (PlayerPrefs.GetInt(AcceptedKey) == 1)
            {
                Close();
            }
        }

        /// <summary>
        /// The accept button.
        /// </summary>
        public void AcceptAction()
        {
            PlayerPrefs.SetInt(AcceptedKey, 1);
            PlayerPrefs.Save();
            Close();
        }

        private void Close()
        {
            gameObject.SetActive(false);
            if (onClosed != null)
            {
                onClosed(true);
            }
        }
    }
}
