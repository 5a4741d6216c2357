using System;
using System.IO;
using BraraNor.Services;

namespace BraraNor.Tests.DataProvider
{
    /// <summary>
    /// Starts the app's services on a fresh private folder, as a new install would.
    /// </summary>
    internal static class TestDatabase
    {
        /// <summary>
        /// Returns the database folder of the new private folder.
        /// </summary>
        public static string Start()
        {
            return Path.Combine(Core.TestApp.Start(), "Documents", "Lex.Db");
        }

        /// <summary>
        /// A provider of the caller's own, as the app gets them.
        /// </summary>
        public static T Get<T>() => ServiceLocator.Current.Get<T>(true);

        public static void CopyFolder(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
