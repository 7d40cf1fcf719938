/*
 * Menu button that shows or hides itself, switches its background and localized label between
 * enabled and disabled texts, and accepts presses only when enabled.
 */
using UnityEngine;

public class ToggleMenuButton : MenuButton {

	public TMPStringLabel labelDisplay;
	public SpriteRenderer bg;

	public string enabledText;
	public string disabledText;

	bool buttonEnabled;
    public bool invertEnabled;
	
	public bool transparentWhenDisabled;

	#region calls
	/// <summary>
	/// Visibility and enabled state are set separately: a button can be shown while disabled, and
	/// then it has no background and shows disabledText.
	/// </summary>
	public void Set(bool active, bool buttonEnabled)
	{
		gameObject.SetActive(active);

		this.buttonEnabled = buttonEnabled;
		if (!buttonEnabled)
		{
			if (bg) bg.gameObject.SetActive(false);
            if (labelDisplay)
            {
                labelDisplay.RefreshWithId(disabledText);
            }
		}
		else
		{
			if (bg) bg.gameObject.SetActive(true);
			if (labelDisplay)
            {
                labelDisplay.RefreshWithId(enabledText);
            }
		}
	}
	#endregion

	/// <summary>
	/// Adds the enabled flag to the base check, so a visible but disabled button ignores presses.
	/// </summary>
	protected override bool IsPressValid ()
	{
		return base.IsPressValid () && buttonEnabled;
	}
	
}
