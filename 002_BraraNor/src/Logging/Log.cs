using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.Logging
{
    /// <summary>
    /// The app log: stamps each line with the time, writes it through the platform ILog and keeps
    /// the file under MaxFileSize.
    /// </summary>
    public class Log : ILogService
    {
        private static readonly Log instance = new Log();

        private readonly List<string> pending = new List<string>();
        private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);

        public static Log Instance => instance;

        private Log()
        {
        }

        /// <summary>
        /// One megabyte; when the file grows past it, only its newer half is kept.
        /// </summary>
        public int MaxFileSize => 1024 * 1024;

        public async Task Write(string message)
        {
            lock (pending)
            {
                pending.Add($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)} {message}");
            }

            await Flush();
        }

        public Task LogException(Exception e)
        {
            return Write("Exception: " + e);
        }

        /// <summary>
        /// Writes the buffered lines. Without a platform log they stay buffered.
        /// </summary>
        public async Task Flush()
        {
            var platformLog = DependencyService.Get<ILog>();
            if (platformLog == null)
            {
                return;
            }

            await gate.WaitAsync();
            try
            {
                string[] lines;
                lock (pending)
                {
                    lines = pending.ToArray();
                    pending.Clear();
                }

                if (lines.Length == 0)
                {
                    return;
                }

                await platformLog.WriteAsync(lines);
                if (platformLog.GetLogFileSize() > MaxFileSize)
                {
                    platformLog.TruncateLog(MaxFileSize / 2);
                }
            }
            finally
            {
                gate.Release();
            }
        }

        public async Task<byte[]> GetLogFileBytes()
        {
            await Flush();
            return DependencyService.Get<ILog>()?.GetLogFileBytes() ?? new byte[0];
        }
    }
}
