/*
 * Implements IConnectivity for Windows Store builds by forwarding to ConnectivityWSA. The
 * exception is IsConnectedFast, which returns false without asking ConnectivityWSA.
 */
namespace MIVEFEN.Connectivity.Internal{
	public class ConnectivitySetterWSA : IConnectivity {
    
		public void Init() {
			ConnectivityWSA.Init();
		}
		
		public bool IsConnected() {
			return ConnectivityWSA.IsConnected();
		}
		
		public bool IsConnectedWifi() {
			return ConnectivityWSA.IsConnectedWifi();
		}
		
		public bool IsConnectedMobile() {
			return ConnectivityWSA.IsConnectedMobile();
		}
		
		public bool IsConnectedFast() {
			return false;
		}

		public void Deregister() {
			ConnectivityWSA.Deregister();
		}
		
		public void Register() {
			ConnectivityWSA.Register();
		}
	}
}
