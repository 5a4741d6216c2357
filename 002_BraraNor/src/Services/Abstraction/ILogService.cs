/*
 * Defines app logging: async writes of messages and exceptions, a flush, access to the log file's
 * bytes, and a read-only MaxFileSize.
 */
using System;
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface ILogService
    {
        Task LogException(Exception e);

        Task Flush();

        Task Write(string message);

        Task<byte[]> GetLogFileBytes();

        int MaxFileSize { get; }
    }
}
