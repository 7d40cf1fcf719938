/*
 * Turns touches on this touchable into press and release calls on the showcase, and tracks drag
 * movement scaled against a fixed 1024x768 UI size.
 */
using UnityEngine;

public class CarShowcaseDragger : Touchable
{
	public CarShowcase carShowcase;

	Vector2 lastTouchPos;
	Vector2 normalizationFactor;
	
	#region unityEvents
	/// <summary>
	/// On a 2048x1536 screen the factor is (0.5, 0.5).
	/// </summary>
	void Awake()
	{
		// calculate the UI width relative to physical pixels
		// aim to always have a 1024x768 UI resolution
		const int UIWidth = 1024;
		const int UIHeight = 768;
		
		normalizationFactor = new Vector2((float)UIWidth / Screen.width, (float)UIHeight / Screen.height);
		
		// Fallback to 1 so the later division never divides by a near-zero factor.
		if (Mathf.Approximately(normalizationFactor.x, 0.0f)) normalizationFactor.x = 1.0f;
		if (Mathf.Approximately(normalizationFactor.y, 0.0f)) normalizationFactor.y = 1.0f;
	}
	
	#region input
	public override void OnTouchDown()
	{
		base.OnTouchDown();
		
		lastTouchPos = Input.mousePosition;
		
		carShowcase.Pressed();
	}
	
	public override void OnTouchUp()
	{
		base.OnTouchUp();
		
		carShowcase.Released();
	}
	
	public override void OnTouchDrag()
	{
		base.OnTouchDrag ();
		
		// Dividing by the factor scales the raw pixel delta: a 100-pixel move with factor 0.5
		// becomes 200.
		Vector2 delta = (Vector2)Input.mousePosition - lastTouchPos;
		delta.x /= normalizationFactor.x;
		delta.y /= normalizationFactor.y;
		
		lastTouchPos = Input.mousePosition;
	}
	#endregion
	#endregion
}
