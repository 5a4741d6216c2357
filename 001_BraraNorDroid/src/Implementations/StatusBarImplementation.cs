/*
 * Hides and shows the status bar by toggling the Fullscreen flag on the current activity's window.
 * The window flags are saved on hide and written back on show.
 */
using System;
using Android.App;
using Android.Views;
using Xamarin.Forms;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;

namespace BraraNor.Droid.Implementations
{
    public class StatusBarImplementation : IStatusBar
    {

		#region Fields

		/// <summary>
		/// Holds the flags seen by the latest HideStatusBar; before any hide it is zero, and
		/// ShowStatusBar would write that back as it is.
		/// </summary>
		WindowManagerFlags _originalFlags;

		#endregion

		#region Constructors

		public StatusBarImplementation()
		{
		}

        #endregion

        #region Methods

        public void HideStatusBar()
        {
            var activity = (Activity) Forms.Context;

            WindowManagerLayoutParams attrs = activity.Window.Attributes;
            _originalFlags = attrs.Flags;
            attrs.Flags |= WindowManagerFlags.Fullscreen;
            activity.Window.Attributes = attrs;
        }

        public void ShowStatusBar()
        {
            var activity = (Activity)Forms.Context;

            WindowManagerLayoutParams attrs = activity.Window.Attributes;
            attrs.Flags = _originalFlags;
            activity.Window.Attributes = attrs;
        }

		#endregion

	} //StatusBarImplementation
} //BraraNor.Droid.Implementations
