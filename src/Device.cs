/*
 * Caches the screen's aspect ratio, sorted into a ScreenRatio bucket, and wraps a few platform
 * queries and resolution changes. The three aspect properties share one lazily filled cache. The
 * first read of any of them runs RefreshAspectRatio, which always leaves screenAspect set. Later
 * reads return the stored values, even after the screen size changes, because nothing sets
 * screenAspect back to unset.
 */
using UnityEngine;

public static class Device {

	public static ScreenRatio ScreenAspect
	{
		get{
			if(screenAspect == ScreenRatio.RatioUnset){
				RefreshAspectRatio();
			}
			return screenAspect;
		}
	}

	public static float ScreenAspectRaw
	{
		get{
			if(screenAspect == ScreenRatio.RatioUnset){
				RefreshAspectRatio();
			}
			return screenAspectRaw;
		}
	}

	public static float UIRange
	{
		get{
			if(screenAspect == ScreenRatio.RatioUnset){
				RefreshAspectRatio();
			}
			return uiRange;
		}
	}

	static ScreenRatio screenAspect      = ScreenRatio.RatioUnset;
	static float       screenAspectRaw;
	static float       uiRange;

	static void RefreshAspectRatio(){
		// Divides the long side by the short side, so the value is at least 1 in either
		// orientation: 1920x1080 and 1080x1920 both give 1.777.
		screenAspectRaw = Screen.width > Screen.height ? (float)Screen.width / (float)Screen.height : (float)Screen.height / (float)Screen.width;
		// Landscape keeps the ratio and portrait takes its inverse, so 1920x1080 gives 1.777 and
		// 1080x1920 gives 0.5625.
		uiRange = Screen.width > Screen.height ? screenAspectRaw : 1f / screenAspectRaw;

		screenAspect = ScreenRatio.RatioUnset;

		// A ratio of 1.333 lands in 4:3, 1.5 in 3:2, 1.6 in 16:10 and 1.777 in 16:9; anything
		// below 1.32, such as 1.0 for a square screen, falls through to the 4:3 default.
		if(screenAspectRaw >= 1.32f && screenAspectRaw <= 1.49f)
		{
			screenAspect = ScreenRatio.Ratio43;
		}
		else if(screenAspectRaw > 1.49f && screenAspectRaw <= 1.59f)
		{
			screenAspect = ScreenRatio.Ratio32;
		}
		else if(screenAspectRaw > 1.59f && screenAspectRaw <= 1.74f)
		{
			screenAspect = ScreenRatio.Ratio1610;
		}
		else if(screenAspectRaw > 1.74f)
		{
			screenAspect = ScreenRatio.Ratio169;
		}
		else
		{
			//default for unsupported device (they can play the game, but its going to look crappy)
			screenAspect = ScreenRatio.Ratio43;
		}
	}

	public static bool IsConnected(){
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static bool SupportsShadows(){return SystemInfo.supportsShadows;}
	public static bool CanTilt(){return SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer;}

	public static bool IsHardwareDecent(){
		return true;
	}

	public static void SetScreenWidth(int width)
	{
		// Keeps the current shape and forces fullscreen: at 1920x1080, a width of 1280 gives
		// 1080/1920*1280 = 720. The int cast truncates any fraction.
		Screen.SetResolution(width, (int)((float)Screen.height / (float)Screen.width * width), true);
	}

	public static void SetScreenHeight(int height)
	{
		Screen.SetResolution((int)((float)Screen.width / (float)Screen.height * height), height, true);
	}
}
