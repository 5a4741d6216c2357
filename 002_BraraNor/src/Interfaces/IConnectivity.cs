namespace BraraNor.Interfaces
{
    /// <summary>
    /// NotConnected means there is no connection and Other means the type could not be found.
    /// </summary>
    public enum InternetConnectionType
    {
        NotConnected,
        Ethernet,
        Wifi,
        Cellular,
        Other
    }

    /// <summary>
    /// Reports whether the internet can be reached.
    /// </summary>
    public interface IConnectivity
    {
        InternetConnectionType InternetConnectionType { get; }

        bool IsInternetAvailable();
    }
}
