using UnityEngine;

namespace MIVEFEN.Rater.Standard
{
    /// <summary>
    /// Decides when the rating prompt may show; the subclass shows it. Once the player has given a
    /// rating (low or high) it never shows again; it shows at most once per launch; "not now"
    /// (NoAction) keeps it away for the next LaterLaunches launches. Kept in PlayerPrefs.
    /// </summary>
    public class StandardRaterBase<T> where T : StandardRaterBase<T>, new()
    {
        const string RatedKey = "Rater_Rated";
        const string LaunchKey = "Rater_Launch";
        const string AskFromKey = "Rater_AskFrom";
        const int LaterLaunches = 2;

        private static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }

        private bool rated;
        private int launch;
        private int askFromLaunch;
        private bool shownThisLaunch;

        /// <summary>
        /// Called once per launch: loads the state and counts the launch.
        /// </summary>
        public void Init()
        {
            rated = PlayerPrefs.GetInt(RatedKey) == 1;
            askFromLaunch = PlayerPrefs.GetInt(AskFromKey);
            launch = PlayerPrefs.GetInt(LaunchKey) + 1;
            PlayerPrefs.SetInt(LaunchKey, launch);
        }

        public bool CanShow(string trigger)
        {
            return !rated && !shownThisLaunch && launch >= askFromLaunch;
        }

        public virtual void Show(string trigger)
        {
            shownThisLaunch = true;
        }

        public void NoAction()
        {
            askFromLaunch = launch + LaterLaunches + 1;
            PlayerPrefs.SetInt(AskFromKey, askFromLaunch);
            PlayerPrefs.Save();
        }

        public void LowAction()
        {
            SetRated();
        }

        public void HighAction()
        {
            SetRated();
        }

        private void SetRated()
        {
            rated = true;
            PlayerPrefs.SetInt(RatedKey, 1);
            PlayerPrefs.Save();
        }
    }
}
