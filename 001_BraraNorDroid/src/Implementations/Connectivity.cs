/*
 * Reports which link carries internet traffic by asking the Android ConnectivityManager about
 * Wi-Fi, then mobile data, then Ethernet, logging each result along the way. If none of these is
 * connected, it falls back to IsInternetAvailable, which checks the active network, so any other
 * connected network type reports Other. The attribute registers the class with the Xamarin.Forms
 * DependencyService.
 */
using BraraNor.Interfaces;
using BraraNor.Logging;
using Android.App;
using Android.Content;
using Android.Net;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.Connectivity))]
namespace BraraNor.Droid.Implementations
{
    public class Connectivity : IConnectivity
    {
        public Connectivity()
        {
        }

        public InternetConnectionType InternetConnectionType
        {
            get
            {
                // The order of checks sets the priority: with both Wi-Fi and mobile data
                // connected, Wifi is returned and mobile is never checked.
                var connectivityManager = (ConnectivityManager)Application.Context.ApplicationContext.GetSystemService(Context.ConnectivityService);
                if (connectivityManager.GetNetworkInfo(ConnectivityType.Wifi)?.IsConnected == true)
                {
                    BraraNor.Logging.Log.Instance.Write("Wifi available.");
                    return InternetConnectionType.Wifi;
                }
                else
                {
                    BraraNor.Logging.Log.Instance.Write("Wifi not available.");
                    if (connectivityManager.GetNetworkInfo(ConnectivityType.Mobile)?.IsConnected == true)
                    {
                        BraraNor.Logging.Log.Instance.Write("Cellular available");
                        return InternetConnectionType.Cellular;
                    }
                    else
                    {
                        BraraNor.Logging.Log.Instance.Write("Cellular not available");
                        if (connectivityManager.GetNetworkInfo(ConnectivityType.Ethernet)?.IsConnected == true)
                        {
                            BraraNor.Logging.Log.Instance.Write("Ethernet available");
                            return InternetConnectionType.Ethernet;
                        }
                        else if(IsInternetAvailable())
                        {
                            // Reached when Wi-Fi, mobile and Ethernet are all down but the active
                            // network still reports a connection.
                            return InternetConnectionType.Other;
                        }
                    }
                    // Example: no Wi-Fi, no mobile, no Ethernet and no active network logs three
                    // lines and ends here.
                    return InternetConnectionType.NotConnected;
                }

            }
        }

        public bool IsInternetAvailable()
        {
            // A null active network, meaning none is active, counts as no internet.
            ConnectivityManager manager = (ConnectivityManager)Application.Context.ApplicationContext.GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetwork = manager.ActiveNetworkInfo;
            return activeNetwork != null && activeNetwork.IsConnected;
        }
    }
}
