/*
 * Supplies device facts to shared code: the platform flags are fixed for Android, the 24-hour
 * setting comes from the user's clock preference, and the model name and OS release come from
 * Android's Build class.
 */
using Android.Text.Format;
using BraraNor.Interfaces;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.DeviceInfo))]
namespace BraraNor.Droid.Implementations
{
    public class DeviceInfo : IDeviceInfo
    {
        public DeviceInfo()
        {
        }

        public bool is24HrsFormat
        {
            get
            {
                // Follows the user's system time format setting, read through the Forms context.
                return DateFormat.Is24HourFormat(Forms.Context);
            }
        }
        /// <summary>
        /// Constant values: in this implementation IOS is always false and Android always true.
        /// </summary>
        public bool IOS
        {
            get
            {
                return false;
            }

        }

        public bool Android
        {
            get
            {
                return true;
            }
        }


        public string Model
        {
            get
            {
                return global::Android.OS.Build.Model;
            }
        }

        public string Version
        {
            get
            {
                return global::Android.OS.Build.VERSION.Release;
            }
        }


    }
}
