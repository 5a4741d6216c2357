/*
 * Shows a message as a short Android toast, using the application context so no activity reference
 * is needed.
 */
using Android.Widget;

using BraraNor.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.Toaster))]
namespace BraraNor.Droid.Implementations
{
	public class Toaster : IToast
	{
		public Toaster()
		{
		}

		#region IToastr implementation

		public void ShowToast(string message)
		{
			Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
		}

		#endregion
	}
}
