/*
 * A touch held until the delayed HeldLongEnough call fires toggles the global debug GUI flag;
 * releasing the touch first cancels that call.
 */
using UnityEngine;

public class DebugEnabler : Touchable 
{
	public override void OnTouchDown()
	{
		base.OnTouchDown();

		this.Invoke(HeldLongEnough, 2f);
	}
	
	public override void OnTouchUp()
	{
		base.OnTouchUp();

		this.CancelInvoke(HeldLongEnough);
	}
	
	private void HeldLongEnough()
	{
		Global.debugGUIEnabled = !Global.debugGUIEnabled;
	}
}
