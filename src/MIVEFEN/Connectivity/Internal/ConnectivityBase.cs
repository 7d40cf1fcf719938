using System;
using UnityEngine;

namespace MIVEFEN.Connectivity.Internal {

	public class ConnectivityBase : MonoBehaviour {
		/// <summary>
		/// Each platform's build uses its own implementation; iOS's serves the others.
		/// </summary>
#if UNITY_ANDROID
		IConnectivity connectivity = new ConnectivitySetterAndroid();
#elif UNITY_WSA
		IConnectivity connectivity = new ConnectivitySetterWSA();
#else
		IConnectivity connectivity = new ConnectivitySetterIos();
#endif
		
		private static string logTag = "[NotificationsBase] ";
		
		protected void InitInternal() {
			// init NetworkStateReceiver
			NetworkStateReceiver networkState = FindObjectOfType<NetworkStateReceiver>();
			if (networkState == null) {
				GameObject go = new GameObject("NetworkStateReceiver");
				go.AddComponent<NetworkStateReceiver>();
			}
			
			// Subscribes to a static event on every call, so repeated init delivers each change
			// more than once.
			NetworkStateReceiver.onNetworkStateChangeEvent+= OnNetworkStateChangeEvent;
			// init connectivity
			connectivity.Init();
		}
		
		protected bool IsConnected() {
			return connectivity.IsConnected();
		}
		
		protected bool IsConnectedWifi() {
			return connectivity.IsConnectedWifi();
		}
		
		protected bool IsConnectedMobile() {
			return connectivity.IsConnectedMobile();
		}
		
		protected bool IsConnectedFast() {
			return connectivity.IsConnectedFast();
		}
		
		protected void Deregister() {
			connectivity.Deregister();
		}
		
		protected void Register() {
			connectivity.Register();
		}

		public static event Action<bool> onNetworkStateChangeEvent;

		/// <summary>
		/// Forwards receiver events to this class's own static event.
		/// </summary>
		private void OnNetworkStateChangeEvent(bool isConnected) {
			if(onNetworkStateChangeEvent != null){
				onNetworkStateChangeEvent(isConnected);
			}
		}

		/// <summary>
		/// Listening stops while the app is paused and resumes on return.
		/// </summary>
		void OnApplicationPause(bool pauseStatus){
			if(pauseStatus){
				Deregister();
			}else{
				Register();
			}
		}
	}
}
