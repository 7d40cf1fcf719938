/*
 * Answers network checks from Unity's Application.internetReachability. The connected, Wi-Fi,
 * mobile and fast checks all return true whenever any network is reachable, so they cannot tell
 * one kind from another. Init, Register and Deregister do nothing.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal {
	public class ConnectivityWSA {
		public static void Init() {
		}
		
		public static bool IsConnected() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool IsConnectedWifi() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool IsConnectedMobile() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool IsConnectedFast() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public static void Register() {
		}
		
		public static void Deregister() {
		}
	}
}
