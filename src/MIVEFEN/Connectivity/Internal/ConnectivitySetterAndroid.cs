/*
 * Implements IConnectivity for Android by passing every call straight to the static
 * ConnectivityAndroid. Init must run before Register or Deregister, because those calls use the
 * Java handle without creating it.
 */
namespace MIVEFEN.Connectivity.Internal{
	public class ConnectivitySetterAndroid : IConnectivity {
		public void Init() {
			ConnectivityAndroid.Init();
		}

		public bool IsConnected() {
			return ConnectivityAndroid.IsConnected();
		}

		public bool IsConnectedWifi() {
			return ConnectivityAndroid.IsConnectedWifi();
		}

		public bool IsConnectedMobile() {
			return ConnectivityAndroid.IsConnectedMobile();
		}

		public bool IsConnectedFast() {
			return ConnectivityAndroid.IsConnectedFast();
		}

		public void Deregister() {
            ConnectivityAndroid.Deregister();
        }
		
        public void Register() {
            ConnectivityAndroid.Register();
        }
	}
}
