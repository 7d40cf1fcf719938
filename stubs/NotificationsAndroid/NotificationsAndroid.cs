// Stand-in for the Android local-notifications plugin: remembers what is scheduled, shows nothing.
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    public static class NotificationsAndroid
    {
        public class Scheduled
        {
            public DateTime timeToFire;
            public long millisToRepeat;
            public string status, title, content;
        }

        /// <summary>Scheduled notifications by id.</summary>
        public static readonly Dictionary<string, Scheduled> scheduled = new Dictionary<string, Scheduled>();

        public static void Init()
        {
        }

        /// <summary>999: the app was not opened from a notification.</summary>
        public static int GetCurrNum()
        {
            return 999;
        }

        public static void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            SetRepeatingNotification(id, timeToFire, millisToRepeat, null, null, null);
        }

        public static void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            Set(id.ToString(), timeToFire, millisToRepeat, status, title, content);
        }

        public static void SetNotification(int id, DateTime timeToFire)
        {
            SetNotification(id, timeToFire, null, null, null);
        }

        public static void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
            Set(id.ToString(), timeToFire, 0, status, title, content);
        }

        public static void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
            Set(id, timeToFire, 0, status, title, content);
        }

        public static void SetNotification(int id, string idString, DateTime timeToFire, long millisToRepeat, string status, string title,
            string content, bool vibrate, string customSoundId, bool disableSound)
        {
            Set(id.ToString(), timeToFire, millisToRepeat, status, title, content);
        }

        public static void Remove(int[] ids)
        {
            foreach (int id in ids) scheduled.Remove(id.ToString());
        }

        public static void RemoveAll(bool clearExisting)
        {
            scheduled.Clear();
        }

        static void Set(string id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            scheduled[id] = new Scheduled { timeToFire = timeToFire, millisToRepeat = millisToRepeat, status = status, title = title, content = content };
        }
    }
}
