using System.IO;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Interfaces;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// One photo of an observation or open issue as the photo controls show it: its stored Id (none
    /// until it is saved), the bytes shown as its preview, and whether it is the corrected photo.
    /// </summary>
    public class PhotoViewModel : BaseViewModel
    {
        public int? Id { get; set; }

        public byte[] PreviewBytes { get; set; }

        public bool Corrected { get; set; }

        /// <summary>
        /// Name of the full-size photo file in the photo folder, once it has one; the annotation's
        /// edit file is named after it.
        /// </summary>
        public string FileNameFullRes { get; set; }

        /// <summary>
        /// Stores the photo for its entity: the full-size file (the one it already has, e.g. an
        /// annotated photo, else a new one), reduced and thumbnail copies made by the platform's
        /// IImageOperations, and the row naming them; the row's id becomes the photo's Id.
        /// </summary>
        public void Store(int entityId, Photo.PhotoEntityType entityType, string fileNamePrefix)
        {
            var storage = ServiceLocator.Current.Get<IStorageService>();
            FileNameFullRes = FileNameFullRes ?? storage.SavePhotoAndGetFileName(PreviewBytes, fileNamePrefix);
            var phone = Device.Idiom == TargetIdiom.Phone;
            var reduced = Copy(storage, fileNamePrefix, phone ? ImageOperationsRescaleMode.PhoneMedium : ImageOperationsRescaleMode.TabletMedium);
            var thumbnail = Copy(storage, fileNamePrefix, phone ? ImageOperationsRescaleMode.PhoneThumbnail : ImageOperationsRescaleMode.TabletThumbnail);
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                Id = photoDb.Save(new Photo(entityId, entityType, Corrected, null, imageFullResLocalFilename: FileNameFullRes,
                    imageThumbnailLocalFilename: thumbnail, imageReducedResLocalFilename: reduced));
            }
        }

        private string Copy(IStorageService storage, string fileNamePrefix, ImageOperationsRescaleMode mode)
        {
            var fileName = storage.SavePhotoAndGetFileName(PreviewBytes, fileNamePrefix);
            DependencyService.Get<IImageOperations>().Resize(Path.Combine(storage.GetPhotoDirectoryPath(), fileName), mode);
            return fileName;
        }
    }
}
