/*
 * Appends lines to log.txt in the app's personal folder and can return the file's path, bytes and
 * size or trim it to its last bytes. The path is set once in the constructor, and a semaphore
 * shared by every instance lets only one WriteAsync touch the file at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraraNor.Logging;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Java.Nio;
using IOPath = System.IO.Path;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.Log))]
namespace BraraNor.Droid.Implementations
{
    public class Log : ILog
    {
        public Log()
        {
            var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
             FilePath = System.IO.Path.Combine(documentsPath, LogFileName);

        }

         string FilePath;

        /// <summary>
        /// Static with a count of one, so all Log instances share one gate and overlapping
        /// WriteAsync calls run in turn.
        /// </summary>
        static SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        readonly string LogFileName = "log.txt";

        public async Task WriteAsync(IEnumerable<string> messages)
        {
            await semaphore.WaitAsync();
            try
            {
                // AppendText creates the file if it does not exist, and each message goes on its
                // own line.
                using (var writer = File.AppendText(FilePath))
                {
                    foreach(var message in messages)
                        await writer.WriteLineAsync(message);
                }
            }
            catch (System.Exception)
            {
                
            }
            // We are using Semaphores, so no need to lock access to the file for synchronous
            finally
            {
                // Released in finally so that a write that throws does not hold the gate for later
                // writers.
                semaphore.Release();
            }
        }

        public void CreateNewLog()
        {
            throw new NotImplementedException();
        }

        public void PurgeLog()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the same path as the constructor, without reading FilePath.
        /// </summary>
        public string GetLogFile()
        {
            var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var logfilename = "log.txt";
            string path = IOPath.Combine(documentsPath, logfilename);

            return path;
        }

        public byte[] GetLogFileBytes()
        {
            byte[] fileBytes;

            // A missing file gives an empty array rather than an exception.
            if (File.Exists(FilePath))
            {
                fileBytes = File.ReadAllBytes(FilePath);
            }
            else
            {
                fileBytes = new byte[0];
            }

            return fileBytes;
        }

        public long GetLogFileSize()
        {
            // A missing file reports a size of zero.
            if (File.Exists(FilePath))
            {
                var fileInfo = new FileInfo(FilePath);
                return fileInfo.Length;
            }
            return 0L; // default long value
        }

        public void TruncateLog(int desiredByteLength)
        {

            if (!File.Exists(FilePath))
                return;

            // A negative length makes the MemoryStream constructor throw before the file is
            // opened.
            using (var memStream = new MemoryStream(desiredByteLength))
            using (FileStream source = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // Only the last desiredByteLength bytes are kept. Example: a 1000-byte file with
                // 300 requested seeks to byte 700, copies the last 300 bytes aside, cuts the file
                // to 300 bytes and writes them back from the start. A file already shorter than
                // the request is left unchanged.
                if (desiredByteLength <= source.Length)
                {
                    source.Seek(desiredByteLength * -1, SeekOrigin.End);
                    source.CopyTo(memStream);

                    source.SetLength(desiredByteLength);

                    source.Position = 0;
                    memStream.Position = 0;
                    memStream.CopyTo(source);
                }
            }
        }

    }
}
