#if UNITY_ANDROID
using System;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationSetterAndroid:INotificationSetter
    {
        public void Init()
        {
            NotificationsAndroid.Init();
        }

        public int GetCurrentStartNotifId()
        {
            return NotificationsAndroid.GetCurrNum();
        }

        public string GetCurrentStartNotifIdString()
        {
            return GetCurrentStartNotifId().ToString();
        }

        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat)
        {
            NotificationsAndroid.SetRepeatingNotification(id, timeToFire, millisToRepeat);
        }

        public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content)
        {
            NotificationsAndroid.SetRepeatingNotification(id, timeToFire, millisToRepeat, status, title, content);
        }

        public void SetNotification(int id, DateTime timeToFire)
        {
            NotificationsAndroid.SetNotification(id, timeToFire);
        }

        public void SetNotification(int id, DateTime timeToFire, string status, string title, string content)
        {
            NotificationsAndroid.SetNotification(id, timeToFire, status, title, content);
        }

        public void SetNotification(string id, DateTime timeToFire, string status, string title, string content)
        {
            NotificationsAndroid.SetNotification(id, timeToFire, status, title, content);
        }

        public void Remove(int[] id)
        {
            NotificationsAndroid.Remove(id);
        }

        public void RemoveAll(bool clearExisting = true)
        {
            NotificationsAndroid.RemoveAll(clearExisting);
        }

        public void SetTileNotificationWP8(string id, DateTime dateTime) { }

        public void SetNotification(Notification notification)
        {
            NotificationsAndroid.SetNotification(
                notification.Id, 
                notification.IdString, 
                notification.TimeToFire, 
                notification.MillisToRepeat, 
                notification.Status, 
                notification.Title, 
                notification.Content, 
                notification.Vibrate, 
                notification.CustomSoundId, 
                notification.DisableSound 
                );
        }
    }
}
#endif
