using Android.App;
using Android.Content;
using Android.Gms.Iid;
using Android.Util;

namespace BraraNor.Droid.Implementations.PushNotifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    class MyInstanceIDListenerService : InstanceIDListenerService
    {
        /// <summary>
        /// Called when a Google Cloud Messaging token has been refreshed
        /// </summary>
        public override void OnTokenRefresh()
        {
            // A refreshed token is handled by the registration service, which fetches, stores and
            // registers the new one.
            var intent = new Intent(this, typeof(RegistrationIntentService));
            StartService(intent);
        }
    }
}
