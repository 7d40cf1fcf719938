/*
 * Multiplies the X scale once by Device.UIRange / designRatio; a UIRange of 1.6 with 4/3 stretches
 * by 1.2.
 */
using UnityEngine;

public class HorizontalUIScaler : MonoBehaviour {

    public float designRatio = 4.0f / 3.0f;
	
	private void Awake () {
        Vector3 scale = transform.localScale;
        scale.x *= Device.UIRange / designRatio;

        transform.localScale = scale;
	}
}
