/*
 * Rating prompt that starts on its main group and switches to a thanks group after a low or high
 * answer, passing each answer to Rater.Instance. Show adds a pending analytics event recording
 * that the popup was seen.
 */
using UnityEngine;
using System.Collections.Generic;
using MIVEFEN.Rater.Standard;

public class RaterWindow : Window, IEscapeBackable
{
    public GameObject mainGroup;
    public GameObject thanksGroup;

    public RaterWindow()
    {
    }

    public override void Show()
    {
        base.Show();
        mainGroup.SetActive(true);
        thanksGroup.SetActive(false);
        EscapeButtonHandler.Register(this);

        // Report that the user saw this popup.
        string eventName = "1st_session_end";
        var properties = new Dictionary<string, object>();
        properties.Add("rater_popup", 1);
        Analytics.AddPendingEvent(eventName, properties);
    }

    public override void Hide()
    {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    private void ShowThanks()
    {
        thanksGroup.SetActive(true);
        mainGroup.SetActive(false);
    }

    /// <summary>
    /// A No answer closes straight away, without showing the thanks group.
    /// </summary>
    public void NoAction()
    {
        Rater.Instance.NoAction();
        Hide();
    }

    public void LowAction()
    {
        Rater.Instance.LowAction();
        ShowThanks();
    }

    public void HighAction()
    {
        Rater.Instance.HighAction();
        ShowThanks();
    }

    private void ThanksAction()
    {
        Hide();
    }

    // Implementation of IEscapeBackable
    public void EscapeButtonAction() {
        // Escape counts as a No answer on the main group and as closing on the thanks group.
        if(mainGroup.activeSelf)
        {
            NoAction();
        }
        else if(thanksGroup.activeSelf)
        {
            ThanksAction();
        }
    }
}
