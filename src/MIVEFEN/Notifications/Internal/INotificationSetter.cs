/*
 * The calls each platform's notification plugin must answer. They schedule one-off or repeating
 * local notifications by int or string id, with or without status, title and content texts, and
 * remove them by id list or all at once.
 */
using System;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// A platform's local-notification plugin, as NotificationsBase forwards to it.
    /// </summary>
    public interface INotificationSetter
    {
        void Init();
        int GetCurrentStartNotifId();
        string GetCurrentStartNotifIdString();
        void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat);
        void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, string status, string title, string content);
        void SetNotification(int id, DateTime timeToFire);
        void SetNotification(int id, DateTime timeToFire, string status, string title, string content);
        void SetNotification(string id, DateTime timeToFire, string status, string title, string content);
        void SetNotification(Notification notification);
        void Remove(int[] id);
        /// <summary>
        /// clearExisting defaults to true, so a bare RemoveAll() passes true.
        /// </summary>
        void RemoveAll(bool clearExisting = true);
        void SetTileNotificationWP8(string id, DateTime dateTime);
    }
}
