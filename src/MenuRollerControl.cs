/*
 * Roller control that takes touches only if the menu accepts input when the touch begins. The
 * pressed flag passes drag and release to the base only for touches that started that way. It is
 * never a navigation target.
 */
using UnityEngine;

public class MenuRollerControl : RollerControl
{
	private bool pressed;

	public override void OnTouchDown()
	{
		if (MenuControl.InputEnabled)
		{
			base.OnTouchDown();
			this.pressed = true;
		}
	}

	public override void OnTouchDrag()
	{
		if (this.pressed)
		{
			base.OnTouchDrag();
		}
	}

	public override void OnTouchUp()
	{
		if (this.pressed)
		{
			base.OnTouchUp();
		}
		// Cleared on every release, so the next sequence must start with an accepted touch-down.
		this.pressed = false;
	}

	public override bool IsNaviSelectable()
	{
		return false;
	}
}
