/*
 * Draws up to three bar segments end to end by scaling and shifting them from the main bar's first
 * recorded size and position.
 */
using UnityEngine;

public class ColoredBar : MonoBehaviour {

	#region members
	public Transform mainBar;
	public Transform secondaryBar;
	public Transform tertiaryBar;
	#endregion
	
	bool initialized;
	Vector3 initialSize;
	Vector3 initialPosition;
	
	#region local calls
	/// <summary>
	/// Records the main bar's scale and position only once, so later resizes never become the new
	/// baseline.
	/// </summary>
	public void Init()
	{
		if (!initialized)
		{
			initialSize = mainBar.localScale;
			initialPosition = mainBar.localPosition;
			
			initialized = true;
		}
	}
	#endregion
	
	#region calls
	public void Set(float mainProgress)
	{
		Set(mainProgress, 0, 0);
	}
	
	/// <summary>
	/// Calls Init itself in case Set runs before Awake. With initialSize.x 2 and progress 0.5, 0.25
	/// and 0.25: main scale x is 1, secondary starts 1 unit in with scale 0.5, and tertiary starts
	/// 1.5 units in with scale 0.5.
	/// </summary>
	public void Set(float mainProgress, float secondaryProgress, float tertiaryProgress)
	{
		Init();
		
		Vector3 barSize = initialSize;		
		
		barSize.x = mainProgress*initialSize.x;
		mainBar.localScale = barSize;
		
		secondaryBar.SetLocalPositionX(initialPosition.x + initialSize.x*mainProgress);
		barSize.x = secondaryProgress*initialSize.x;
		secondaryBar.localScale = barSize;
		
		tertiaryBar.SetLocalPositionX(initialPosition.x + initialSize.x*(mainProgress + secondaryProgress));
		barSize.x = tertiaryProgress*initialSize.x;
		tertiaryBar.localScale = barSize;
	}
	#endregion
	
	#region unityEvents
	void Awake()
	{
		Init();
	}
	#endregion
}
