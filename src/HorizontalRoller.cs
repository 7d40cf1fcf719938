/*
 * A Roller that moves its object along local x. It turns horizontal drags, measured in screen
 * pixels, into position and momentum, which the base Update then carries on.
 */
using UnityEngine;

public class HorizontalRoller : Roller {
	public float camScale = 1f;

	Vector3 lastWorldPos;

	protected override void CalcFactors (){
		normalizeFactor = 1f / Screen.width * speedFactor;
	}

	public override void Dragged(Vector2 touchPoint){
		if(isHeld){
			// Scales the pixel delta by speedFactor/Screen.width: a 108-pixel drag on a 1080-wide
			// screen with factor 1 gives 0.1.
			float diff = ((touchPoint.x - lastTouchPoint.x) * normalizeFactor);
			if(reverse){
				speed -= diff * camScale;
			}else{
				speed += diff * camScale;
			}
			// The position moves by twice the scaled delta, while reverse flips only the speed.
			currentCoord += diff * 2f * camScale;

			lastTouchPoint = touchPoint;
		}
	}

	protected override void ApplyMove(){
		tf.localPosition = new Vector3(currentCoord, initialPosition.y, initialPosition.z);
	}

	public override void GoToEnd(){
	}

	public override void GoToBegin(){
	}
}
