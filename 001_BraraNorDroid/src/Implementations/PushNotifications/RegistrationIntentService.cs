/*
 * Runs on the IntentService worker thread to fetch a GCM registration token. It saves the token in
 * SettingsService and, when an account is logged in, registers it with the cloud notification
 * service. The blocking Wait calls hold the worker thread until logging and registration finish.
 * Any exception is logged and swallowed.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Gcm;
using Android.Gms.Iid;
using Java.Lang;
using BraraNor.Services;
using BraraNor.Logging;

namespace BraraNor.Droid.Implementations.PushNotifications
{
    [Service(Exported = false)]
    class RegistrationIntentService : IntentService
    {
        /// <summary>
        /// The lock is static, so it covers every instance of the service and token fetch, save and
        /// registration never interleave between runs.
        /// </summary>
        static object locker = new object();
        const string PROJECT_ID = "YOUR_GCM_SENDER_ID";

        public RegistrationIntentService()
            : base("RegistrationIntentService")
        {

        }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                BraraNor.Logging.Log.Instance.Write("RegistrationIntentService - Calling InstanceID.GetToken").Wait();
                lock (locker)
                {
                    var token = InstanceID.GetInstance(this).GetToken(PROJECT_ID, GoogleCloudMessaging.InstanceIdScope, null);
                    BraraNor.Logging.Log.Instance.Write("RegistrationIntentService - GCM Registration Token: " + token);

                    // The token is saved even when no one is logged in, so it can be registered
                    // after login.
                    SettingsService.Instance.DeviceNotificationToken = token;

                    if (LoginService.Instance.CurrentAccount != null)
                    {
                        RemoteNotificationService.Instance.RegisterWithCloudNotificationService(token).Wait();
                    }
                }
            }
            catch (System.Exception e)
            {
                BraraNor.Logging.Log.Instance.Write("RegistrationIntentService - Failed to get a registration token").Wait();
                BraraNor.Logging.Log.Instance.Write(e.Message).Wait();
            }
        }
    }
}
