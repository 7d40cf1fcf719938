/*
 * Menu button whose presses count only after SetEnabled(true). It dims its label and arrows when
 * disabled and can switch the arrows' material to grayscale.
 */
using UnityEngine;

public class RaceButton : MenuButton {

	public TextMesh labelDisplay;
	public TMPro.TextMeshPro tmpLabelDisplay;
    public SpriteRenderer[] arrowRenderers;

    bool buttonEnabled;

    /// <summary>
    /// Disabled state draws the label and every arrow at half alpha.
    /// </summary>
    public void SetEnabled(bool buttonEnabled)
    {
        this.buttonEnabled = buttonEnabled;
        if (labelDisplay)
        {
            labelDisplay.SetAlpha(buttonEnabled ? 1.0f : 0.5f);
        }
        foreach (SpriteRenderer sr in arrowRenderers)
        {
            sr.SetSpriteAlpha(buttonEnabled ? 1.0f : 0.5f);
        }
    }

    /// <summary>
    /// Needs at least two arrow renderers. Accessing .material gives each renderer its own material
    /// instance before the grayscale factor is set.
    /// </summary>
    public void MakeGray(bool value)
    {
        if (value)
        {
            arrowRenderers[0].material.SetFloat("_GrayscaleFactor", 1);
            arrowRenderers[1].material.SetFloat("_GrayscaleFactor", 1);
        }
        else
        {
            arrowRenderers[0].material.SetFloat("_GrayscaleFactor", 0);
            arrowRenderers[1].material.SetFloat("_GrayscaleFactor", 0);
        }
    }

	/// <summary>
	/// buttonEnabled starts false, so presses are rejected until SetEnabled(true) is called.
	/// </summary>
	protected override bool IsPressValid ()
	{
		return base.IsPressValid () && buttonEnabled;
	}
}
