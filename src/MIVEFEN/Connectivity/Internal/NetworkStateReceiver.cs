/*
 * Turns a network state message into a static bool event. Only "1" counts as connected and any
 * other string gives false; nothing happens when the event has no subscribers.
 */
using UnityEngine;
using System;

namespace MIVEFEN.Connectivity.Internal{
	public class NetworkStateReceiver : MonoBehaviour {
	
		public static event Action<bool> onNetworkStateChangeEvent;
		
		public void NetworkStateChange (string isConnectedString) {
			if(onNetworkStateChangeEvent != null){
				bool isConnected = false;
				if(isConnectedString.Equals("1")){
					isConnected = true;
				};
				
				onNetworkStateChangeEvent(isConnected);
			}
		}
	}
}
