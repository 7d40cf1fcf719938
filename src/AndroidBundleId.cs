/*
 * Returns the string given by a static Java method, which it calls through Unity's Android bridge.
 */
using UnityEngine;

public class AndroidBundleId : MonoBehaviour {

	public static string GetAndroidBindleId(){
		AndroidJavaClass javaClass = new AndroidJavaClass("com.syrivex.androidbundleid.MainActivity");
		return javaClass.CallStatic<string>("getAndroidBundleId");
	}
}
