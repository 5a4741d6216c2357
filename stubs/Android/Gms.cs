// Stands in for Google Play Services (Android.Gms.Common, .Gcm, .Iid): the device has Play Services; push
// messages reach the app's GcmListenerService through ActivityThread.DeliverPush, and the push token is made once
// per install and kept in the app's private preferences until Play Services refreshes it.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
        public virtual string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Gcm
{
    public class GoogleCloudMessaging : Java.Lang.Object
    {
        public const string InstanceIdScope = "GCM";
    }

    public abstract class GcmListenerService : Service
    {
        protected GcmListenerService()
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        public virtual void OnMessageReceived(string from, Bundle data)
        {
        }
    }
}

namespace Android.Gms.Iid
{
    /// <summary>
    /// The app's push identity; tokens are kept in the "com.google.android.gms.appid" preferences.
    /// </summary>
    public class InstanceID : Java.Lang.Object
    {
        readonly ISharedPreferences store;

        InstanceID(Context context)
        {
            store = context.GetSharedPreferences("com.google.android.gms.appid", FileCreationMode.Private);
        }

        public static InstanceID GetInstance(Context context) => new InstanceID(context);

        /// <summary>
        /// The token for the sender and scope, made on first request.
        /// </summary>
        public virtual string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            string key = "token|" + authorizedEntity + "|" + scope;
            lock (store)
            {
                string token = store.GetString(key, null);
                if (token == null)
                {
                    token = Guid.NewGuid().ToString("N") + ":" + Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=');
                    store.Edit().PutString(key, token).Commit();
                }
                return token;
            }
        }

        internal void DeleteToken() => ((SharedPreferences)store).Clear();
    }

    public abstract class InstanceIDListenerService : Service
    {
        public override IBinder OnBind(Intent intent) => null;

        public virtual void OnTokenRefresh()
        {
        }
    }
}
