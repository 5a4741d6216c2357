/*
 * Declares QR scanning as an initialize call and an asynchronous scan that returns a string.
 */
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface IQrScanService
    {
        Task<string> Scan();
        void InitializeScanner();
    }
}
