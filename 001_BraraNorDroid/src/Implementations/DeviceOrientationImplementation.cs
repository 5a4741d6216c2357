/*
 * Reports portrait or landscape from the display's pixel size. Each GetOrientation call also
 * stores that size in App.ScreenHeight and App.ScreenWidth, while Init does nothing.
 */
using Android.App;
using Android.Content;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.DeviceOrientationImplementation))]
namespace BraraNor.Droid.Implementations
{
    public class DeviceOrientationImplementation : IDeviceOrientation
	{
		#region Constructors

		public DeviceOrientationImplementation()
		{
		}

        #endregion

        #region Methods
        public static void Init()
        {
        }

        public DeviceOrientations GetOrientation()
		{
            App.ScreenHeight = Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels;
            App.ScreenWidth = Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

            // A square screen counts as Portrait; for example, 1920 wide by 1080 high gives
            // Landscape, and the reverse gives Portrait.
            return (App.ScreenWidth > App.ScreenHeight) ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
		}

#endregion

	} //DeviceOrientationImplementation
} //BraraNor.Droid.Implementations
