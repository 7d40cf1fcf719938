/*
 * Runs a test screen for local notifications built on NotificationsBase. Awake calls Init, which
 * runs the base InitInternal. OnGUI then draws two rows of GUIGrid buttons, and each button
 * schedules or removes notifications through the inherited methods. The weekday helpers work out
 * the next firing time with NearestDay and push it a week ahead when it is too close.
 */
using System;
using UnityEngine;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;

public class NotificationsExample : NotificationsBase<NotificationsExample>
{
    /// <summary>
    /// Hour of day, in 24-hour form, used for the weekday notifications.
    /// </summary>
    int targetHour = 17;

    void Awake()
    {
        Init();
    }

    void Init()
    {
		InitInternal();
    }

    void OnGUI()
    {
        int counter = 0;
        int lineCounter = 1;

        if (GUIGrid.Button(counter++, lineCounter, "Get notif\n id"))
        {
        }


        if (GUIGrid.Button(counter++, lineCounter, "Get notif\n id str"))
        {
        }

        if (GUIGrid.Button(counter++, lineCounter, "Set rep\n notif, \ndefault\ncontent"))
        {
            // 1000 * 60 milliseconds makes the repeat interval one minute.
            SetRepeatingNotification(1, DateTime.Now, 1000 * 60);
        }

        if (GUIGrid.Button(counter++, lineCounter, "Set rep\n notif"))
        {
            SetRepeatingNotification(2, DateTime.Now, 1000 * 60, "custom status", "custom title", "custom content");

        }

        if (GUIGrid.Button(counter++, lineCounter, "Set notif\ndefault\n content"))
        {
            SetNotification(3, DateTime.Now);
        }

        if (GUIGrid.Button(counter++, lineCounter, "Set notif\n"))
        {
            SetNotification(4, DateTime.Now, "custom status", "custom title", "custom content");
        }

        if (GUIGrid.Button(counter++, lineCounter, "Set notif\nstring id"))
        {
            SetNotification("not_promo|notif1", DateTime.Now, "custom status", "custom title", "custom content");
        }

        if (GUIGrid.Button(counter++, lineCounter, "Remove \nsome\nnotifs"))
        {
            // Removes ids 1 and 2, the two repeating notifications set by the first-row buttons.
            Remove(new int[] { 1, 2 });
        }

        if (GUIGrid.Button(counter++, lineCounter, "Remove \nall\nnotifs"))
        {
            RemoveAll(true);
        }

        // Starts the second row of buttons.
        counter = 0; lineCounter++;

        if (GUIGrid.Button(counter++, lineCounter, "Set new\n notif"))
        {
            // Fires five seconds from now with vibration and a custom sound.
            SetNotification(new Notification(1, "notif_icon_id|notif_id", DateTime.Now.AddSeconds(5),0, "example_status", "example_title", "example_content", true, "custom_sound", false));
        }

        if (GUIGrid.Button(counter++, lineCounter, "Set next\nday notif"))
        {
            // Each weekday gets its own id, 0 to 3, so none of the four replaces another.
            CreateNotificationNextWeekday(DayOfWeek.Wednesday, targetHour, 0);
            CreateNotificationNextWeekday(DayOfWeek.Friday, targetHour, 1);
            CreateNotificationNextWeekday(DayOfWeek.Saturday, targetHour, 2);
            CreateNotificationNextWeekday(DayOfWeek.Sunday, targetHour, 3);
        }

    }

    void CreateNotificationNextWeekday(DayOfWeek day, int hour, int id = 0)
    {
        DateTime timeToFire = NearestDay(day, hour);

        // A time under four hours away, or already past, moves one week later. Example: at
        // Wednesday 15:00, Wednesday 17:00 is 2 hours away, so it is scheduled for the next
        // Wednesday.
        if ((timeToFire - DateTime.Now).TotalHours < 4)
        {
            timeToFire = timeToFire.AddDays(7);
        }

        SetNotification(new Notification(id, "notif_icon_id|notif_id", timeToFire, 0, "example_status", "example_title", "example_content", true, "custom_sound", false));
    }

    void CreateRepeatingNotificationNextWeekday(DayOfWeek day, int hour, int id = 0)
    {
        DateTime timeToFire = NearestDay(day, hour);

        if ((timeToFire - DateTime.Now).TotalHours < 4)
        {
            timeToFire = timeToFire.AddDays(7);
        }

        SetNotification(id, timeToFire, "status", "title", "content");
    }

    private static DateTime NearestDay(DayOfWeek dayOfWeek, int hour)
    {
        DateTime today = System.DateTime.Now;
        // Adding 7 before the modulo keeps the result between 0 and 6. Example: target Wednesday
        // (3) from Friday (5) gives (3-5+7)%7 = 5 days; the same day gives 0.
        int daysToAdd = ((int)dayOfWeek - (int)today.DayOfWeek + 7) % 7;
        DateTime nextScheduledDay = today.AddDays(daysToAdd);
        // Keeps the date and DateTime kind, and sets the time to the given hour with zero minutes
        // and seconds.
        return new DateTime(nextScheduledDay.Year, nextScheduledDay.Month, nextScheduledDay.Day, hour, 0, 0, 0, nextScheduledDay.Kind);
    }
}
