namespace MIVEFEN.Connectivity.Internal
{
    /// <summary>
    /// A platform's connectivity plugin, as ConnectivityBase forwards to it.
    /// </summary>
    public interface IConnectivity
    {
        void Init();
        bool IsConnected();
        bool IsConnectedWifi();
        bool IsConnectedMobile();
        bool IsConnectedFast();
        void Register();
        void Deregister();
    }
}
