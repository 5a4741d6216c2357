/*
 * Keeps Plugin.CurrentActivity pointed at the latest created, started or resumed activity by
 * registering the application for activity lifecycle callbacks. It also logs unhandled Android
 * exceptions, starts ZXing barcode support and exposes the application through Instance.
 */
using System;

using Android.App;
using Android.Runtime;
using BraraNor.Logging;
using ZXing.Net.Mobile.Forms.Android;

namespace BraraNor.Droid
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Xamarin.Android calls this constructor when Java creates the application object.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        public static MainApplication Instance { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterActivityLifecycleCallbacks(this);
            // The log line is the exception message followed directly by its stack trace.
            AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) =>
            {
                Log.Instance.Write(e.Exception.Message + e.Exception.StackTrace);
            };


            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            // Instance stays null until OnCreate reaches this line.
            Instance = this;
        }
        public override void OnTerminate()
        {
            base.OnTerminate();
            // Android calls OnTerminate only in emulated processes, so this unregistration does
            // not run on devices.
            UnregisterActivityLifecycleCallbacks(this);
        }
        public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
        {

            // Set here, on start and on resume; the remaining callbacks are empty.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }
        public void OnActivityDestroyed(Activity activity)
        {

        }
        public void OnActivityPaused(Activity activity)
        {

        }
        public void OnActivityResumed(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }
        public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState)
        {

        }
        public void OnActivityStarted(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }
        public void OnActivityStopped(Activity activity)
        {

        }



    }
}
