using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Interfaces;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The photo options popup (PhotoOptionsPopupPage) of one photo. TakeNewPhoto offers the camera
    /// and the gallery; EditExisting also offers view, annotate and remove; ViewOnly only view. The
    /// popup closes on any action; a new or picked photo, or null when the photo is removed, goes
    /// to the callback. Leaving the camera or gallery without a picture keeps the photo as it was.
    /// </summary>
    public class PhotoOptionsViewModel : BaseViewModel
    {
        private readonly Func<object, Task> Callback;

        public PhotoOptionsViewModelMode Mode { get; }

        public PhotoViewModel Photo { get; }

        /// <summary>
        /// The annotation page hands the annotated photo to this delegate on Save.
        /// </summary>
        public IPhotoAnnotateDelegate AnnotateDelegate { get; }

        public bool CanChange => Mode != PhotoOptionsViewModelMode.ViewOnly;

        public bool HasPhoto => Mode != PhotoOptionsViewModelMode.TakeNewPhoto;

        /// <summary>
        /// Bound with the chosen PhotoAction as its parameter.
        /// </summary>
        public ICommand ActionCommand => GetCommand<PhotoAction>(DoAction);

        public PhotoOptionsViewModel(Func<object, Task> callback, string title, PhotoViewModel photo, PhotoOptionsViewModelMode mode, IPhotoAnnotateDelegate annotateDelegate)
        {
            Callback = callback;
            Title = title;
            Photo = photo;
            Mode = mode;
            AnnotateDelegate = annotateDelegate;
        }

        public async Task DoAction(PhotoAction action)
        {
            await NavigationDelegate.PopPopupAsync();
            switch (action)
            {
                case PhotoAction.Take:
                case PhotoAction.Select:
                    if (CanChange)
                    {
                        var taken = await GetPicture(action == PhotoAction.Take);
                        if (taken != null)
                        {
                            await Callback(new PhotoViewModel { PreviewBytes = taken });
                        }
                    }
                    break;
                case PhotoAction.Delete:
                    if (CanChange)
                    {
                        await Callback(null);
                    }
                    break;
                case PhotoAction.View:
                    await NavigationDelegate.PushModalAsync("BraraNor.View.PhotoViewPage", new PhotoViewViewModel(Photo, Title));
                    break;
                case PhotoAction.Annotate:
                    if (CanChange && HasPhoto)
                    {
                        await NavigationDelegate.PushModalAsync("BraraNor.View.PhotoAnnotatePage", this);
                    }
                    break;
            }
        }

        /// <summary>
        /// The bytes of a photo from the camera or the gallery; null when the user leaves without one.
        /// </summary>
        private static async Task<byte[]> GetPicture(bool camera)
        {
            using (var file = camera
                ? await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "BraraNor" })
                : await CrossMedia.Current.PickPhotoAsync())
            {
                if (file == null)
                {
                    return null;
                }
                using (var stream = file.GetStream())
                using (var bytes = new MemoryStream())
                {
                    await stream.CopyToAsync(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
