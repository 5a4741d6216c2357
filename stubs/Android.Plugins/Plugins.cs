// Stands in for the Android builds of the device plugins that BraraNor.Droid calls: Plugin.CurrentActivity,
// Plugin.Permissions (every permission is granted on this device, so no request is ever pending),
// ZXing.Net.Mobile.Forms (no scanner view is on any page, so there is nothing to register), MR.Gestures (licence
// key), the Xamarin.Auth Android presenter and Xamarin.Essentials.Platform (both keep the activity they present on).
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        class CurrentActivityImplementation : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Results of a system permission dialog; every permission is granted up front here, so none is waited for.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace MR.Gestures.Android
{
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}

namespace Xamarin.Auth.Presenters.XamarinAndroid
{
    public static class AuthenticationConfiguration
    {
        /// <summary>
        /// The activity the sign-in browser is opened from.
        /// </summary>
        public static Activity Activity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// The activity Essentials works on.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
