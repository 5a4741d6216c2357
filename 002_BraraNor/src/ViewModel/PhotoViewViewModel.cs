using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Shows one photo full screen (PhotoViewPage) and shares it. The full-size file is read in the
    /// background; a spinner shows until it is loaded.
    /// </summary>
    public class PhotoViewViewModel : BaseViewModel
    {
        private readonly PhotoViewModel Photo;
        private byte[] FullResBytes;

        private bool _IsImageLoaded;
        public bool IsImageLoaded
        {
            get
            {
                return _IsImageLoaded;
            }
            set
            {
                _IsImageLoaded = value;
                NotifyPropertyChanged("IsImageLoaded");
            }
        }

        /// <summary>
        /// The page binds FullResImage.Result, so this is set only once the image is loaded: reading
        /// Result of an unfinished task would block the screen.
        /// </summary>
        private Task<ImageSource> _FullResImage;
        public Task<ImageSource> FullResImage
        {
            get
            {
                return _FullResImage;
            }
            set
            {
                _FullResImage = value;
                NotifyPropertyChanged("FullResImage");
            }
        }

        public ICommand CancelCommand => GetCommand(() => NavigationDelegate.PopModalAsync());

        public ICommand ShareCommand => GetCommand(Share);

        public PhotoViewViewModel(PhotoViewModel photo, string title)
        {
            Photo = photo;
            Title = title;
            _ = Load();
        }

        /// <summary>
        /// The photo's own file, else the stored photo's full-size (or reduced) file, else the
        /// preview bytes of a photo not saved yet.
        /// </summary>
        private async Task Load()
        {
            var bytes = await Task.Run(() =>
            {
                var storage = ServiceLocator.Current.Get<IStorageService>();
                if (Photo.FileNameFullRes == null && Photo.Id.HasValue)
                {
                    using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
                    {
                        var stored = photoDb.SelectById(Photo.Id.Value);
                        Photo.FileNameFullRes = stored?.imageFullResLocalPath ?? stored?.imageReducedResLocalPath;
                    }
                }
                var file = Photo.FileNameFullRes != null ? storage.GetFromPhotoFolder(Photo.FileNameFullRes) : null;
                if (file == null || file.Length == 0)
                {
                    Photo.FileNameFullRes = null;
                    return Photo.PreviewBytes;
                }
                return file;
            });
            FullResBytes = bytes;
            FullResImage = Task.FromResult(ImageSource.FromStream(() => new MemoryStream(FullResBytes ?? new byte[0])));
            IsImageLoaded = true;
        }

        /// <summary>
        /// Shares the photo's file; a photo not saved yet is first written to the photo folder.
        /// Does nothing before the image is loaded.
        /// </summary>
        private async Task Share()
        {
            if (!IsImageLoaded || FullResBytes == null)
            {
                return;
            }
            if (Photo.FileNameFullRes == null)
            {
                Photo.FileNameFullRes = ServiceLocator.Current.Get<IStorageService>().SavePhotoAndGetFileName(FullResBytes, "share_");
            }
            await ServiceLocator.Current.Get<IMediaService>().ShareFile(Photo.FileNameFullRes);
        }
    }
}
