/*
 * Defines log file access: async writes of message batches, truncation to a byte length, and
 * reading the file's bytes and size.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraraNor.Logging
{
    public interface ILog
    {
        Task WriteAsync(IEnumerable<string> messages);

        void TruncateLog(int desiredByteLength);

        byte[] GetLogFileBytes();

        long GetLogFileSize();
    }
}
