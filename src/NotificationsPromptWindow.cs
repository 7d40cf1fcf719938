using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prompt for enabling notifications.
/// </summary>
public class NotificationsPromptWindow : Window, IEscapeBackable {
    // The place from which we were set.
    Notifications.Place currentPlace;

    public NotificationsPromptWindow() {
    }

    /// <summary>
    /// Records the place so ReportDecision can tag the stored flag and the analytics event with it;
    /// call this rather than Show() directly or the previous place is reused.
    /// </summary>
    public void ShowFor(Notifications.Place place) {
        this.currentPlace = place;
        Show();
    }

    /// <summary>
    /// Both buttons route here, so every answer is stored and reported exactly once before the
    /// window hides.
    /// </summary>
    private void ReportDecision(bool allowed) {
        // Mark that we asked for notifications and record whether we got them.
        Notifications.MarkAskedForNotifs(currentPlace, allowed);

        // Report this event to the analytics server.
        string eventName = "notification_popup";
        var properties = new Dictionary<string, object>();
        properties.Add("screen", currentPlace.ToString());
        properties.Add("have_allowed", allowed);
        Analytics.ReportEvent(eventName, properties);
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    /// <summary>
    /// Reporting runs before Hide so the decision is recorded even if hiding triggers other
    /// windows.
    /// </summary>
    void AllowAction() {
        ReportDecision(true);

        Hide();
    }

    void CloseAction() {
        ReportDecision(false);

        Hide();
    }

    // Implementation of IEscapeBackable
    public void EscapeButtonAction() {
    }
}
