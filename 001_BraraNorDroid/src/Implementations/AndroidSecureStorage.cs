using System;
using System.IO;

namespace BraraNor.Droid.Implementations
{
    /// <summary>
    /// Keeps byte entries by key in files of the app's private folder, which only the app can read.
    /// </summary>
    public class AndroidSecureStorage
    {
        readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), ".securestorage");

        public void Store(string key, byte[] data)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, key), data);
        }

        /// <summary>
        /// Throws FileNotFoundException when nothing is stored under the key.
        /// </summary>
        public byte[] Retrieve(string key) => File.ReadAllBytes(Path.Combine(folder, key));

        public void Delete(string key) => File.Delete(Path.Combine(folder, key));
    }
}
