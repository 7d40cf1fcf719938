/*
 * Single-instance modal window with a body text and one optional button. Init records the instance
 * and starts the window hidden; SetText and SetButton fill it. SetActive ties showing the window
 * to escape-key registration. The button and escape both hide it, but only the button then runs
 * the stored callback.
 */
using UnityEngine;
using System;

public class AgentWindow : Window, IEscapeBackable
{
    public static AgentWindow instance;

    public StringLabel labelDisplay;
    public TMPStringLabel bodyDisplay;
    public Action buttonAction;
    public StringLabel buttonLabelDisplay;

    public void Init()
    {
        instance = this;
        Hide();
    }

    public void SetText(string labelId, string bodyId, params string[] bodyParams)
    {
        bodyDisplay.Refresh(bodyId, bodyParams);
    }

    public void SetButton(string buttonLabelId, Action buttonAction)
    {
        buttonLabelDisplay.RefreshWithId(buttonLabelId);
        this.buttonAction = buttonAction;
    }

    public override void SetActive(bool active)
    {
        base.SetActive(active);
        if (active)
        {
            EscapeButtonHandler.Register(this);
        }
        else
        {
            EscapeButtonHandler.Deregister(this);
        }
    }

    void ButtonPressed()
    {
        // The window is hidden before the callback runs, and a null callback simply closes it.
        Hide();
        if (buttonAction != null)
        {
            buttonAction();
        }
    }

    public void EscapeButtonAction()
    {
        Hide();
    }

    void OnDestroy()
    {
        instance = null;
    }
}
