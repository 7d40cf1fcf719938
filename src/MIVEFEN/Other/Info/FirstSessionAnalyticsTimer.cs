using UnityEngine;

namespace MIVEFEN.Other.Info
{
    /// <summary>
    /// Lives through the first session only (the Loader spawns it then) and reports, when the
    /// session ends (pause or quit), the pending first-session events that nothing reports on the
    /// way, the session end event among them.
    /// </summary>
    public class FirstSessionAnalyticsTimer : MonoBehaviour
    {
        static readonly string[] sessionEndEvents = { "1st_session_1tut", "1st_session_2tut", "1st_session_end" };

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                Report();
            }
        }

        void OnApplicationQuit()
        {
            Report();
        }

        private void Report()
        {
            foreach (string e in sessionEndEvents)
            {
                Analytics.ReportPendingEvent(e);
            }
            Destroy(this);
        }
    }
}
