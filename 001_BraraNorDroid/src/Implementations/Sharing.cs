/*
 * Shares a stored photo with another app. The bytes are fetched from the storage service's photo
 * folder, written to the public Pictures directory under the same relative name, and offered
 * through an ACTION_SEND chooser with a file URI. A blank path only logs a message, and any
 * failure along the way is logged, not thrown.
 */
using System;
using System.Threading.Tasks;
using Android.Content;

using Android.Net;
using Java.IO;
using Java.Util;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services;
using BraraNor.Services.Abstraction;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.Sharing))]
namespace BraraNor.Droid.Implementations
{
    public class Sharing : ISharing
    {
		#region Constants

		const int ShareImageId = 1000;

		#endregion

		#region Constructors

		public Sharing()
		{
		}

        #endregion

        #region Methods

        public async Task ShareAsync(string photoPath)
        {
            if (!string.IsNullOrWhiteSpace(photoPath))
            {
                try
                {
                    var storageService = ServiceLocator.Current.Get<IStorageService>(false);

                    var data = storageService.GetFromPhotoFolder(photoPath);

                    string root = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();

                    // Path.Combine returns photoPath unchanged when it is rooted, so an absolute
                    // path is written there instead of under Pictures; FileMode.Create overwrites
                    // any existing file.
                    string localPath = System.IO.Path.Combine(root, photoPath);
                    using (var fs = new System.IO.FileStream(localPath, System.IO.FileMode.Create))
                    {
                        await fs.WriteAsync(data, 0, data.Length);
                    }

                    var intent = new Intent();
                    intent.SetAction(Intent.ActionSend);
                    var uri = Android.Net.Uri.FromFile(new Java.IO.File(localPath));
                    intent.PutExtra(Intent.ExtraStream, uri);
                    intent.SetType("image/*");
                    Intent chooserIntent = Intent.CreateChooser(intent, "Share via");
                    // NewTask is needed because the chooser is started from the application
                    // context, not from an activity.
                    chooserIntent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(chooserIntent);
                }
                catch (Exception e)
                {
                    await BraraNor.Logging.Log.Instance.LogException(e);
                }
            }
            else
            {
                await BraraNor.Logging.Log.Instance.Write("Tried to share, but 'photoPath' is null. Share button may have been pressed before image was loaded.");
            }
        }
        #endregion
    }
}
