/*
 * Moves a UI element once, on Awake, to fit the screen's UIRange against a design ratio of 1.333,
 * then destroys itself.
 */
using UnityEngine;

public class UIFloatingElement : MonoBehaviour {

	public enum UIFloatSide{
		Left,
		Right
	}

	public enum UIFloatType{
		Relative,
		Proportional
	}

	public UIFloatSide    side;
	public UIFloatType    type;

	public bool scaleColliders;

	bool  adjusted    = false;
	float designLimit = 1.3333334f;
	public float camScale = 384f;

	void Awake (){
		AdjustPosition();
	}

	public void AdjustPosition(){
		Vector3 pos = transform.localPosition;
		if(type == UIFloatType.Relative){
			float mult = side == UIFloatSide.Left ? -1 : 1;
			float horLimit = Device.UIRange * mult;
			// Relative mode shifts the element by the extra width: on 16:9, the Right side adds
			// (1.778-1.333)*384, about 171 units, and the Left side subtracts the same amount.
			pos.x = transform.localPosition.x + (-designLimit * mult + horLimit) * camScale;
		}else{
			// Proportional mode scales x by UIRange/designLimit, so an x of 100 becomes about 133
			// on 16:9.
			pos.x = transform.localPosition.x / designLimit * Device.UIRange;
			if(scaleColliders){
				BoxCollider col = GetComponent<BoxCollider>();
				if(col){
					Vector3 size = col.size;

					size.x *= Device.UIRange / designLimit;
					col.size = size;
				}
			}
		}

		transform.localPosition = pos;
		Destroy(this);
	}
}
