/*
 * Base class that gives dependency implementations the current Forms.Context cast to an Activity.
 */
using Android.App;
using Xamarin.Forms;

namespace BraraNor.Droid.Implementations
{
	public class BaseDependencyImplementation
	{
		public BaseDependencyImplementation()
		{
		}

		public Activity GetActivity()
		{
			return (Activity)Forms.Context;
		}
	}
}
