// Notification setters for iOS and Windows Phone 8.
using System;

namespace MIVEFEN.Notifications.Internal
{

  /// <summary>
  /// Every INotificationSetter member of the iOS setter returns without doing anything, except the
  /// two-argument SetNotification and SetTileNotificationWP8, which throw NotImplementedException,
  /// so a call to either ends in that exception.
  /// </summary>
  public class NotificationSetterIos : INotificationSetter
  {
    public NotificationSetterIos(){}
    public void Init(){}
    /// <summary>
    /// Nothing is stored, so every call returns -1 here and string.Empty from the string variant
    /// below.
    /// </summary>
    public int GetCurrentStartNotifId() { return -1; }

    public string GetCurrentStartNotifIdString() { return string.Empty; }

    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat){}
    /// <summary>
    /// Both repeating overloads accept their arguments and discard them; no notification is
    /// scheduled or kept.
    /// </summary>
    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat,
      string status, string title, string content){}
    public void SetNotification(int id, DateTime timeToFire) { throw new NotImplementedException(); }

    public void SetNotification(int id, DateTime timeToFire, string status, string title, string content) { }

    public void SetNotification(string id, DateTime timeToFire, string status, string title, string content) { }

    public void Remove(int[] id){}

    /// <summary>
    /// clearExisting is ignored, and true and false give the same result.
    /// </summary>
    public void RemoveAll(bool clearExisting = true) { }

    public void SetTileNotificationWP8(string id, DateTime dateTime) { throw new NotImplementedException(); }

    public void SetNotification(Notification notification){}

  }

  /// <summary>
  /// Every member of the WP8 setter, Init included, throws NotImplementedException, so any call
  /// made through this type ends in that exception.
  /// </summary>
  public class NotificationSetterWp8 : INotificationSetter
  {

    public NotificationSetterWp8() {}
    
    public void Init() { throw new NotImplementedException(); }

    public int GetCurrentStartNotifId() { throw new NotImplementedException(); }

    public string GetCurrentStartNotifIdString() { throw new NotImplementedException(); }

    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat) { throw new NotImplementedException(); }

    public void SetRepeatingNotification(int id, DateTime timeToFire, long millisToRepeat, 
      string status, string title, string content) { throw new NotImplementedException(); }

    public void SetNotification(int id, DateTime timeToFire) { throw new NotImplementedException(); }

    public void SetNotification(int id, DateTime timeToFire, string status, string title, string content) { throw new NotImplementedException(); }

    public void SetNotification(string id, DateTime timeToFire, string status, string title, string content) { throw new NotImplementedException(); }

    public void Remove(int[] id) { throw new NotImplementedException(); }

    public void RemoveAll(bool clearExisting = true) { throw new NotImplementedException(); }

    public void SetTileNotificationWP8(string id, DateTime dateTime) { throw new NotImplementedException(); }

    public void SetNotification(Notification notification){ throw new NotImplementedException(); }

  }
}
