/*
 * A Touchable that drives a Roller and also works as a tap button. Every touch scrolls the roller,
 * and a touch that stays inside a dead zone and ends within half a second also invokes the named
 * method.
 */
using UnityEngine;

public class RollerButton : Touchable {
	public Roller        roller;
	public MonoBehaviour control;
	public string        methodToCall;

	Vector2 initialInput;
	bool hasLeftDeadzone;
	float pressedTime;

	float deadzoneLength = 100;

	void Awake(){
		// Turns the dead zone into a squared fraction of screen height: 100 px on a 1000-px-high
		// screen gives 0.1, stored as 0.01 to compare against SqrMagnitude.
		deadzoneLength /= Screen.height;
		deadzoneLength *= deadzoneLength;
	}

	public override void OnTouchDown (){
		roller.Pressed(Input.mousePosition);
		initialInput = Input.mousePosition;
		pressedTime = Time.time;
		hasLeftDeadzone = false;
	}

	public override void OnTouchDrag (){
		
		if(!hasLeftDeadzone){
			Vector2 diffVec = (Vector2)Input.mousePosition - initialInput;
			// Each axis is divided by its own screen size, so the zone is measured in screen
			// fractions per axis.
			Vector2 diffVecRelative = new Vector2(diffVec.x/ (float)Screen.width, diffVec.y/ (float)Screen.height);
			if(Vector2.SqrMagnitude(diffVecRelative) > deadzoneLength){
				hasLeftDeadzone = true;
			}
		}
		roller.Dragged(Input.mousePosition);
	}

	public override void OnTouchUp (){
		if(!hasLeftDeadzone && Time.time - pressedTime < 0.5f && control){
			control.Invoke(methodToCall, 0);
		}
		roller.Released();
	}
}
