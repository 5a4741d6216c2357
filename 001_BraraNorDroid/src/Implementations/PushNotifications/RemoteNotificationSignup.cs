/*
 * Xamarin.Forms dependency that starts or stops the GCM registration service through MainActivity,
 * but only when Google Play Services is available. IsPlayServicesAvailable logs the reason when it
 * is not: either the resolvable error text or a not-supported message. It returns false in that
 * case and also when the check throws, so Register and Unregister then do nothing.
 */
using System;
using BraraNor.Services;
using Android.Gms.Common;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.PushNotifications.RemoteNotificationSignup))]
namespace BraraNor.Droid.Implementations.PushNotifications
{
    public class RemoteNotificationSignup : BraraNor.Interfaces.IRemoteNotificationSignup
    {
        public RemoteNotificationSignup()
        {

        }

        public void Register()
        {
            if (IsPlayServicesAvailable())
                MainActivity.Instance.StartRegistrationIntentService();
        }

        public void Unregister()
        {
            if (IsPlayServicesAvailable())
                MainActivity.Instance.StopRegistrationIntentService();
        }

        bool IsPlayServicesAvailable()
        {
            try
            {
                int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(MainActivity.Instance);
                // Any result other than Success, including states the user could resolve, counts
                // as unavailable.
                if (resultCode != ConnectionResult.Success)
                {
                    if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                       BraraNor.Logging.Log.Instance.Write(GoogleApiAvailability.Instance.GetErrorString(resultCode));
                    else
                        BraraNor.Logging.Log.Instance.Write("Sorry, this device is not supported");
                    
                    return false;
                }
                else
                {
                    BraraNor.Logging.Log.Instance.Write("Google Play Services is available.");
                    return true;
                }
            }
            catch (Exception e)
            {
                BraraNor.Logging.Log.Instance.LogException(e);
                return false;
            }
        }
    }
}
