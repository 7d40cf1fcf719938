/*
 * Credits screen: Show fills the label with the joined credits text and registers for escape, and
 * Hide deregisters it.
 */
using UnityEngine;
using TMPro;

public class CreditsWindow : Window, IEscapeBackable
{
    public TextMeshPro label;
    public VerticalRoller roller;

    public override void Show()
    {
        base.Show();
        EscapeButtonHandler.Register(this);
        label.text = GameData.instance.creditsJoined;
        // Waiting briefly lets the label lay out the new text before the roller's end is set from
        // the label's rendered height.
        this.Invoke(RefreshRollerEnd, 0.1f);
    }

    private void RefreshRollerEnd()
    {
        roller.end = label.bounds.size.y;
    }

    public override void Hide()
    {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    void HideAction()
    {
        Hide();
    }

    public void EscapeButtonAction()
    {
        Hide();
    }
}
