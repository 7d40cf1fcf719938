using System;
using MIVEFEN.Notifications.Internal;
using UnityEngine;

namespace MIVEFEN.Notifications
{
    /// <summary>
    /// Forwards to the platform's notification setter, as ConnectivityBase does for connectivity.
    /// The Android setter exists only in Android builds; elsewhere the iOS one is used.
    /// </summary>
    public class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T>
    {
#if UNITY_ANDROID
        INotificationSetter setter = new NotificationSetterAndroid();
#else
        INotificationSetter setter = new NotificationSetterIos();
#endif

        protected void InitInternal()
        {
            setter.Init();
        }

        protected void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            setter.SetRepeatingNotification(id, timeToFire, millisToRepeat);
        }

        protected void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            setter.SetRepeatingNotification(id, timeToFire, millisToRepeat, status, title, content);
        }

        protected void SetNotification(int id, DateTime timeToFire)
        {
            setter.SetNotification(id, timeToFire);
        }

        protected void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
            setter.SetNotification(id, timeToFire, status, title, content);
        }

        protected void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
            setter.SetNotification(id, timeToFire, status, title, content);
        }

        protected void SetNotification(Notification notification)
        {
            setter.SetNotification(notification);
        }

        protected void Remove(int[] id)
        {
            setter.Remove(id);
        }

        protected void RemoveAll(bool clearExisting = true)
        {
            setter.RemoveAll(clearExisting);
        }
    }
}
