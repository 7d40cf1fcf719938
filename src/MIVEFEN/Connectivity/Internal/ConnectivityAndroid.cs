/*
 * Queries a Java plugin class for network state on Android. Init creates the class handle and
 * calls the plugin's init with true. Each IsConnected check first runs Init if the handle is still
 * null. Register and Deregister use the handle as it is, so Init must run before them.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal{
	public class ConnectivityAndroid {
		static AndroidJavaClass javaClass;

		public static void Init() {
			bool start = true;
			javaClass = new AndroidJavaClass("com.syrivex.connectivity.UnityPlugin");
			javaClass.CallStatic("init", start);
		}
		
		public static bool IsConnected() {
			if (javaClass == null) {
				Init();
			}
			return javaClass.CallStatic<bool>("isConnected");
		}
		
		public static bool IsConnectedWifi() {
			if (javaClass == null) {
				Init();
			}
			return javaClass.CallStatic<bool>("isConnectedWifi");
		}
		
		public static bool IsConnectedMobile() {
			if (javaClass == null) {
				Init();
			}
			return javaClass.CallStatic<bool>("isConnectedMobile");
		}
		
		public static bool IsConnectedFast() {
			if (javaClass == null) {
				Init();
			}
			return javaClass.CallStatic<bool>("isConnectedFast");
		}
		
		public static void Register() {
			javaClass.CallStatic("register");
		}

		public static void Deregister() {
			javaClass.CallStatic("deregister");
		}
	}
}
