/*
 * Initialises and registers the connectivity base on Awake, then subscribes an empty handler to
 * network state changes.
 */
using MIVEFEN.Connectivity.Internal;

public class Connectivity : ConnectivityBase {
    private void Awake() {
        base.InitInternal();
        base.Register();
        ConnectivityBase.onNetworkStateChangeEvent += NetworkStateChangeEvent;
    }

    private void OnGUI() {
    }

    private void NetworkStateChangeEvent(bool isConnected) {
    }
}
