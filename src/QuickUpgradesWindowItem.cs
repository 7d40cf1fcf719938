using UnityEngine;

/// <summary>
/// One upgrade stage in the quick-upgrades grid. Setup stores its column type and stage,
/// SetClickable dims it to half alpha when locked, and a click is forwarded to the window only
/// while it is clickable.
/// </summary>
public class QuickUpgradesWindowItem : MonoBehaviour {
    public QuickUpgradesWindow control;
    private UpgradeType type;
    private int level;
    public SpriteRenderer pic;
    private bool clickable = true;

    public void Setup(QuickUpgradesWindow control, UpgradeType type, int level)
    {
        this.control = control;
        this.type = type;
        this.level = level;
    }

    public void SetClickable(bool clickable)
    {
        this.clickable = clickable;
		RendererExtensions.SetSpriteAlpha(pic, clickable ? 1.0f : 0.5f);
    }

    private void ClickAction()
    {
        if (clickable)
        {
            control.ItemClicked(type, level);
        }
    }

}
