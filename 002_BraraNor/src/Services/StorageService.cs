/*
 * Thin pass-through to the platform IStorage implementation, which is looked up through
 * Xamarin.Forms DependencyService. Every method forwards its arguments unchanged, with two
 * exceptions: per-photo deletion skips empty paths, and DeleteAllCollectFolders removes each form
 * folder in turn. UploadService.SendForms reads and deletes files in the same form folders through
 * this service.
 */
using System.IO;
using BraraNor.Interfaces;
using BraraNor.Model;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.Services
{
    /// <summary>
    /// The app's files (photos and saved forms) through the platform IStorage.
    /// </summary>
    public class StorageService : IStorageService
    {
        /// <summary>
        /// Folders the JHA and PTT forms are saved in until they are synced.
        /// </summary>
        private static readonly string[] CollectFolders = { "jhaform", "pttform" };

        /// <summary>
        /// Resolved on every access rather than cached, so each call goes to whatever
        /// implementation DependencyService returns at that moment.
        /// </summary>
        private static IStorage Storage => DependencyService.Get<IStorage>();

        public void DeleteAllPhotoFiles()
        {
            Storage.DeleteAllPhotoFiles();
        }

        public void DeletePhotoFile(string fileName)
        {
            Storage.DeletePhotoWithName(fileName);
        }

        /// <summary>
        /// Overload resolution picks the single-Photo version for each element. A null array throws
        /// when the foreach starts.
        /// </summary>
        public void DeletePhotoFilesForPhoto(Photo[] photos)
        {
            foreach (var photo in photos)
            {
                DeletePhotoFilesForPhoto(photo);
            }
        }

        /// <summary>
        /// Every size of the picture: full, reduced, thumbnail and the editable copy.
        /// </summary>
        public void DeletePhotoFilesForPhoto(Photo photo)
        {
            // A photo that never got one of these sizes has a null or empty path for it. That
            // entry is skipped, so only non-empty names reach the platform delete.
            foreach (var fileName in new[] { photo.imageFullResLocalPath, photo.imageReducedResLocalPath, photo.imageThumbnailLocalPath, photo.imageEditableLocalPath })
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    Storage.DeletePhotoWithName(fileName);
                }
            }
        }

        public byte[] GetFromPhotoFolder(string fileName)
        {
            return Storage.GetPhotoWithName(fileName);
        }

        public string GetPhotoDirectoryPath()
        {
            return Storage.PhotoDirectoryPath;
        }

        public string SavePhotoAndGetFileName(byte[] image, string fileNamePrefix = null)
        {
            return Storage.SavePhotoAndGetFilename(image, fileNamePrefix);
        }

        public void SavePhotoWithFileName(byte[] image, string fileName)
        {
            Storage.SavePhotoWithFileName(image, fileName);
        }

        public void SaveTextToFile(string text, string folder, string fileName)
        {
            Storage.SaveTextToFile(text, folder, fileName);
        }

        public string GetTextFromFile(string folder, string fileName)
        {
            return Storage.GetTextFromFile(folder, fileName);
        }

        public int GetFileCount(string folder)
        {
            return Storage.GetFileCount(folder);
        }

        public void DeleteFile(string folder, string fileName)
        {
            Storage.DeleteFile(folder, fileName);
        }

        public void DeleteDirectory(string folder)
        {
            Storage.DeleteDirectory(folder);
        }

        public FileInfo[] GetFilesFromDirectory(string folder)
        {
            return Storage.GetFilesFromDirectory(folder);
        }

        /// <summary>
        /// Removes both form folders together with any saved forms that SendForms has not yet sent
        /// and deleted.
        /// </summary>
        public void DeleteAllCollectFolders()
        {
            foreach (var folder in CollectFolders)
            {
                Storage.DeleteDirectory(folder);
            }
        }
    }
}
