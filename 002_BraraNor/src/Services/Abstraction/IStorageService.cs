/*
 * Declares file storage for photos, which live in one photo directory and are addressed by file
 * name. It also covers text files addressed by folder and file name, with counting, listing and
 * deleting of files and folders.
 */
using BraraNor.Model;
using System.IO;

namespace BraraNor.Services.Abstraction
{
    public interface IStorageService
    {
        void DeleteAllPhotoFiles();
        void DeletePhotoFile(string fileName);
        void DeletePhotoFilesForPhoto(Photo[] photos);
        void DeletePhotoFilesForPhoto(Photo photo);
        byte[] GetFromPhotoFolder(string fileName);
        string GetPhotoDirectoryPath();
        /// <summary>
        /// Returns the file name the image was saved under, and the prefix may be left null.
        /// </summary>
        string SavePhotoAndGetFileName(byte[] image, string fileNamePrefix = null);
        void SavePhotoWithFileName(byte[] image, string fileName);

        void SaveTextToFile(string text, string folder, string fileName);
        string GetTextFromFile(string folder, string fileName);

        int GetFileCount(string folder);
        void DeleteFile(string folder, string fileName);
        void DeleteDirectory(string folder);

        FileInfo[] GetFilesFromDirectory(string folder);

        void DeleteAllCollectFolders();
    }
}
