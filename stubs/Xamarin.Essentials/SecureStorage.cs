// Stands in for Xamarin.Essentials' SecureStorage: each value is kept in a file of the app's private folder.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Key/value store for secrets that lives across restarts of the app.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object Sync = new object();

        /// <summary>
        /// Null when nothing is stored under the key.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            var path = PathFor(key);
            lock (Sync)
            {
                return Task.FromResult(File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            var path = PathFor(key);
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, value, Encoding.UTF8);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// True when a value was there to remove.
        /// </summary>
        public static bool Remove(string key)
        {
            var path = PathFor(key);
            lock (Sync)
            {
                if (!File.Exists(path))
                {
                    return false;
                }

                File.Delete(path);
                return true;
            }
        }

        /// <summary>
        /// The key is hex-encoded so any key makes a valid file name.
        /// </summary>
        private static string PathFor(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var name = string.Concat(Encoding.UTF8.GetBytes(key).Select(b => b.ToString("x2")));
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), ".securestorage");
            return Path.Combine(folder, name);
        }
    }
}
