using System.IO;

namespace BraraNor.Interfaces
{
    /// <summary>
    /// File access rooted at the app's document and photo folders.
    /// </summary>
    public interface IStorage
    {
        string DocumentDirectoryPath { get; }
        
        string PhotoDirectoryPath { get; }

        /// <summary>
        /// Chooses the file name from the prefix and returns it, so keep the returned name to read
        /// the photo back.
        /// </summary>
        string SavePhotoAndGetFilename(byte[] image, string fileNamePrefix);

        /// <summary>
        /// Unlike SavePhotoAndGetFilename, the caller chooses the name here.
        /// </summary>
        void SavePhotoWithFileName(byte[] image, string fileName);

        byte[] GetPhotoWithName(string fileName);

        void DeletePhotoWithName(string fileName);

        /// <summary>
        /// Removes every photo file, not the photo records in the database.
        /// </summary>
        void DeleteAllPhotoFiles();

        /// <summary>
        /// One overload takes a full path and the other takes a folder and a file name.
        /// </summary>
        void DeleteFile(string fullPath);
        
		void DeleteFile(string folder, string fileName);

		/// <summary>
		/// Returns full paths, not bare file names.
		/// </summary>
		string[] GetFilePathsInDirectory(string directoryPath);

        /// <summary>
        /// get a byte array for any file path on your system.
        /// </summary>
        /// <param name="path">full path to file</param>
        /// <returns>byte array of file</returns>
        byte[] GetBytesFromPath(string path);

        /// <summary>
        /// imports any file or photo objects into the associated inbox/photo path
        /// </summary>
        void ImportFilesAndImages();

        /// <summary>
        /// Text files are addressed by folder and file name, not by full path.
        /// </summary>
        void SaveTextToFile(string text, string folder, string fileName);

		string GetTextFromFile(string folder, string fileName);

		/// <summary>
		/// Counts the files in the folder.
		/// </summary>
		int GetFileCount(string folder);

        /// <summary>
        /// Removes the folder itself.
        /// </summary>
        void DeleteDirectory(string folder);

        /// <summary>
        /// Returns FileInfo objects with sizes and dates, not just paths.
        /// </summary>
        FileInfo[] GetFilesFromDirectory(string folder);
    }
}
