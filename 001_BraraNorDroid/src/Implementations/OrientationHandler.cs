/*
 * Fixes the current activity to landscape or portrait, or with Unspecified hands the orientation
 * choice back to the system. It does this by setting RequestedOrientation on the Activity from
 * GetActivity.
 */
using Android.Content.PM;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.OrientationHandler))]

namespace BraraNor.Droid.Implementations
{
    public class OrientationHandler : BaseDependencyImplementation, IOrientationHandler
    {

        #region Methods

        public void ForceLandscape()
		{
			GetActivity().RequestedOrientation = ScreenOrientation.Landscape;
		}

		public void ForsePortrait()
		{
			GetActivity().RequestedOrientation = ScreenOrientation.Portrait;
		}

		public void ForseUnspecified()
		{
			GetActivity().RequestedOrientation = ScreenOrientation.Unspecified;
		}

		#endregion
	} // OrientationHandler
} //BraraNor.Droid.Implementations
