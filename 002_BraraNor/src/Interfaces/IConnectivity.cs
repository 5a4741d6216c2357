namespace BraraNor.Interfaces
{
    /// <summary>
    /// None means there is no connection and Unknown means the type could not be found.
    /// </summary>
    public enum InternetConnectionType
    {
        None,
        Cable,
        Wifi,
        Cellular,
        Unknown,
        // The names the Android implementation reports.
        NotConnected = None,
        Ethernet = Cable,
        Other = Unknown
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
