/*
 * On each touch down, calls the named method on the target behaviour through Invoke with no delay.
 */
using UnityEngine;

public class MultiTouchButton : MultiTouchable {

	public MonoBehaviour control;
	public string        methodToCall;

	public override void OnTouchDown (Vector2 touchPosition)
	{
		control.Invoke(methodToCall, 0);
	}
}
