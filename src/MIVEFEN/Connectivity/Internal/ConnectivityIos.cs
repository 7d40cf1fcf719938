/*
 * Answers from Unity's Application.internetReachability. All four checks return true whenever any
 * network is reachable, so Wi-Fi, mobile and fast are not told apart; init does nothing.
 */
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal {
	public class ConnectivityIos {
		public static void init() {
		}
		
		public static bool isConnected() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool isConnectedWifi() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool isConnectedMobile() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
		
		public static bool isConnectedFast() {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
}
