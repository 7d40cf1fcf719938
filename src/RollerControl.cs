/*
 * A Touchable that passes touch down, drag and release, at the mouse position, straight to a
 * Roller, and always reports itself as navigable.
 */
using UnityEngine;

public class RollerControl : Touchable {
	public Roller roller;

	public override void OnTouchDown (){
		roller.Pressed(Input.mousePosition);
	}

	public override void OnTouchDrag (){
		roller.Dragged(Input.mousePosition);
	}

	public override void OnTouchUp (){
		roller.Released();
	}

	public override bool IsNaviSelectable (){
		return true;
	}
}
