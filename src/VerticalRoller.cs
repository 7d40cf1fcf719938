/*
 * A Roller that moves along local y, scaling vertical drags by speedFactor over the screen height.
 * Unlike the horizontal roller, it applies drags even when not held.
 */
using UnityEngine;

public class VerticalRoller : Roller {
	public float camScale = 1f;

	Vector3 lastWorldPos;

	protected override void CalcFactors (){
		normalizeFactor = 1f / Screen.height * speedFactor;
	}

	public override void Dragged(Vector2 touchPoint){

		// A 192-pixel drag on a 1920-high screen with factor 1 gives 0.1, so the position moves
		// 0.2*camScale and the speed changes by 0.1*camScale.
		float diff = ((touchPoint.y - lastTouchPoint.y) * normalizeFactor);
		if(reverse){
			speed -= diff * camScale;
		}else{
			speed += diff * camScale;
		}
		currentCoord += diff * 2f * camScale;

		lastTouchPoint = touchPoint;
	}

	protected override void ApplyMove(){
		tf.localPosition = new Vector3(initialPosition.x, currentCoord, initialPosition.z);
	}

	public override void GoToEnd(){
	}

	public override void GoToBegin(){
	}
}
