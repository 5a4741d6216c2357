/*
 * Stores text, JSON and JPEG photo bytes as files under the app's local application data folder,
 * and the assembly attribute registers the class with the Xamarin.Forms DependencyService.
 * Folder-based methods combine DocumentDirectoryPath with a folder name from the caller. Photo and
 * JSON methods go through PhotoDirectoryPath, an "images" subfolder that is created on demand each
 * time the property is read. Missing files are handled differently by each read: GetTextFromFile
 * returns null, GetFileCount returns 0 and GetFilesFromDirectory returns an empty array, while
 * GetBytesFromPath, GetPhotoWithName and ReadJsonObject let the File call throw. Every delete
 * method checks that its target exists first, so missing targets are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraraNor.Interfaces;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Shared.Storage))]
namespace BraraNor.Shared
{
    public class Storage : IStorage
    {
        public Storage()
        {
        }

        public string[] GetFilePathsInDirectory(string directoryPath)
        {
            List<string> paths = new List<string>();
            DirectoryInfo d = new DirectoryInfo(directoryPath);
            // Only top-level files are listed, and a missing directory makes GetFiles throw.
            foreach (var file in d.GetFiles())
            {
				// FullName is already rooted, so Path.Combine returns it unchanged and each entry
				// is the file's absolute path.
				paths.Add(Path.Combine(directoryPath,file.FullName));
            }

            return paths.ToArray();
        }

		public void ImportFilesAndImages()
		{
			// No-op for Android
		}

		public byte[] GetBytesFromPath(string path)
		{
			return File.ReadAllBytes(path);
		}

        public string DocumentDirectoryPath
        {
            get
            {
                // This is the root that every folder-relative and photo path is built from.
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
        }

        public string PhotoDirectoryPath
        {
            get
            {
                var imagesPath = System.IO.Path.Combine(DocumentDirectoryPath, "images");
                // Because of this check, callers that write photos or JSON never fail on a missing
                // images folder.
                if (!Directory.Exists(imagesPath))
                    Directory.CreateDirectory(imagesPath);

                return imagesPath;
            }
        }

        public void SaveTextToFile(string text, string folder, string fileName)
        {
            var directory = System.IO.Path.Combine(DocumentDirectoryPath, folder);
            var file = System.IO.Path.Combine(directory, fileName);

            // CreateDirectory also creates any missing parent folders when folder has several
            // segments.
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // WriteAllText overwrites an existing file with the same name.
            File.WriteAllText(file, text);
        }

        public string GetTextFromFile(string folder, string fileName)
        {
            var file = System.IO.Path.Combine(DocumentDirectoryPath, folder, fileName);
            if (!File.Exists(file))
                return null;

            return File.ReadAllText(file);
        }

        public string SavePhotoAndGetFilename(byte[] image, string fileNamePrefix = null)
        {
            // A null prefix becomes empty, so the name is "<guid>.jpg". A prefix of "item_" gives
            // "item_<guid>.jpg". The GUID keeps names unique, and the caller needs the returned
            // name to read or delete the photo later.
            string fileName = $"{(fileNamePrefix != null ? fileNamePrefix : string.Empty)}{Guid.NewGuid().ToString()}.jpg";
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(this.PhotoDirectoryPath, fileName), image);

            return fileName;
        }

        public void SavePhotoWithFileName(byte[] image, string fileName)
        {
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(this.PhotoDirectoryPath, fileName), image);
        }

        public byte[] GetPhotoWithName(string fileName)
        {
            return System.IO.File.ReadAllBytes(System.IO.Path.Combine(this.PhotoDirectoryPath, fileName));
        }

        public void DeletePhotoWithName(string fileName)
        {
            var file = System.IO.Path.Combine(this.PhotoDirectoryPath, fileName);

            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
        }

        public void DeleteAllPhotoFiles()
        {
            var path = this.PhotoDirectoryPath;

            if (System.IO.Directory.Exists(path))
            {
                DirectoryInfo d = new DirectoryInfo(path);

                foreach (var file in d.GetFiles())
                    file.Delete();
            }
        }

        public void DeleteFile(string fullPath)
        {
            if (System.IO.File.Exists(fullPath))
                System.IO.File.Delete(fullPath);
        }

        public int GetFileCount(string folder)
        {
            var path = System.IO.Path.Combine(this.DocumentDirectoryPath, folder);

            if (!Directory.Exists(path))
                return 0;

            // Only files directly in the folder are counted, not files in subfolders.
            return Directory.GetFiles(path).Length;
        }

        public void DeleteFile(string folder, string fileName)
        {
            var fileLocation = System.IO.Path.Combine(System.IO.Path.Combine(DocumentDirectoryPath, folder), fileName);
            if (System.IO.File.Exists(fileLocation))
                System.IO.File.Delete(fileLocation);
        }

        public void DeleteDirectory(string folder)
        {
            var directory = System.IO.Path.Combine(DocumentDirectoryPath, folder);
            if (Directory.Exists(directory))
            {
                // Directory.Delete without the recursive flag removes only an empty directory, so
                // the files are deleted first.
                Directory.GetFiles(directory).ForEach(filePath => File.Delete(filePath));
                Directory.Delete(directory);
            }
        }

        public string ReadJsonObject(string fileName)
        {
            // JSON shares the photo folder, so DeleteAllPhotoFiles removes these files as well.
            return File.ReadAllText(System.IO.Path.Combine(this.PhotoDirectoryPath, fileName));
        }

        public void SaveJsonObject(string json, string fileName)
        {
            File.WriteAllText(System.IO.Path.Combine(this.PhotoDirectoryPath, fileName), json);
        }

        public FileInfo[] GetFilesFromDirectory(string folder)
        {
            var path = System.IO.Path.Combine(DocumentDirectoryPath, folder);

            if (!Directory.Exists(path))
                return new FileInfo[] { };

            DirectoryInfo d = new DirectoryInfo(path);
            return d.GetFiles();
        }
    }
}
