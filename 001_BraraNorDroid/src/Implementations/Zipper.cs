/*
 * Builds a zip archive named after the given name in the app's document directory from a list of
 * file paths, and returns the archive's path. An existing archive of that name is overwritten.
 */
using Android.Content;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;
using System.IO.Compression;
using System.IO;
using BraraNor.Shared;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.Zipper))]
namespace BraraNor.Droid.Implementations
{
    public class Zipper : IZip
    {
        #region Constructors

        public Zipper()
		{
		}

        #endregion

        #region Methods

        public string Create(string name, string[] filePaths)
        {
            Storage storage = new Storage();

            var zipFilePath = Path.Combine(storage.DocumentDirectoryPath, name + ".zip");

            using (FileStream zipFileStream = new FileStream(zipFilePath, FileMode.Create))
            {
                using (var archive = new ZipArchive(zipFileStream, ZipArchiveMode.Create))
                {
                    // pass all the files we've been given and loop through them
                    foreach (string path in filePaths)
                    {
                        // Paths that do not exist are skipped without notice, and each file is
                        // read whole into memory before it is written.
                        if (File.Exists(path))
                        {
                            // Only add the file name, otherwise we get the entire path in the zip file.
                            var entryName = Path.GetFileName(path);

                            byte[] bytesArray = File.ReadAllBytes(path);

                            //skip empty files
                            if (bytesArray.Length > 0)
                                using (Stream zipEntryStream = archive.CreateEntry(entryName).Open())
                                {
                                    zipEntryStream.Write(bytesArray, 0, bytesArray.Length);
                                }

                        }
                    }
                }
            }

            // The path is returned even when no file was added, leaving an archive with no
            // entries. Two inputs such as /a/log.txt and /b/log.txt both become entries named
            // log.txt.
            return zipFilePath;
        }

        #endregion

    } //Zipper
} //BraraNor.Droid.Implementations
