/*
 * Holds the fields of one local notification, to be scheduled through a platform notification
 * setter. The constructor assigns every argument through the public properties. The Android setter
 * reads each property and passes them, in order, to its native call. None of the setters validate
 * anything, so null strings and any time value pass through unchanged.
 */
using UnityEngine;
using MIVEFEN.Notifications.Internal;
using System;

public class Notification
{
	private int id;
	private string idString;
	private DateTime timeToFire;
	private long millisToRepeat;
	private string status;
	private string title;
	private string content;
	/// <summary>
	/// The defaults here match the constructor's optional arguments, so a notification built with
	/// only the required values has vibration off, no custom sound and sound enabled.
	/// </summary>
	private bool vibrate = false;
	private string customSoundId = null;
	private bool disableSound = false;

    /// <summary>
    /// Only id, idString and timeToFire are required. Callers in the example pass an idString made
    /// of two parts separated by "|".
    /// </summary>
    public Notification(int id, string idString, DateTime timeToFire, long millisToRepeat = 0, string status = null, string title = null, string content = null, bool vibrate = false, string customSoundId = null, bool disableSound = false)
    {
        Id = id;
        IdString = idString;
        TimeToFire = timeToFire;
        MillisToRepeat = millisToRepeat;
        Status = status;
        Title = title;
        Content = content;
        Vibrate = vibrate;
        CustomSoundId = customSoundId;
        DisableSound = disableSound;
    }

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string IdString
    {
        get
        {
            return idString;
        }
        set
        {
            idString = value;
        }
    }
    public DateTime TimeToFire
    {
        get
        {
            return timeToFire;
        }
        set
        {
            timeToFire = value;
        }
    }
    public long MillisToRepeat
    {
        get
        {
            return millisToRepeat;
        }
        set
        {
            millisToRepeat = value;
        }
    }
    public string Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }
    public string Content
    {
        get
        {
            return content;
        }
        set
        {
            content = value;
        }
    }
    public bool Vibrate
    {
        get
        {
            return vibrate;
        }
        set
        {
            vibrate = value;
        }
    }
    public string CustomSoundId
    {
        get
        {
            return customSoundId;
        }
        set
        {
            customSoundId = value;
        }
    }
    public bool DisableSound
    {
        get
        {
            return disableSound;
        }
        set
        {
            disableSound = value;
        }
    }
}
