// Stands in for ZXing.Net.Mobile's MobileBarcodeScanner: the device's camera. What the camera sees is set by the
// device (its `scan` command); a scan reads it, waiting for it while the scanner is open.
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        static readonly object camera = new object();
        static string seen;
        static TaskCompletionSource<Result> open;

        /// <summary>
        /// Readies the scanner for the app (the Android application object); the camera needs nothing more.
        /// </summary>
        public static void Initialize(object application)
        {
        }

        /// <summary>
        /// Device hook: true while a scan is open and waits for the camera.
        /// </summary>
        public static bool IsScanning
        {
            get
            {
                lock (camera)
                {
                    return open != null;
                }
            }
        }

        /// <summary>
        /// Device hook: the camera sees a QR code with this text. An open scan reads it at once; otherwise the
        /// next scan does.
        /// </summary>
        public static void CameraSees(string text)
        {
            lock (camera)
            {
                seen = text;
                Read();
            }
        }

        /// <summary>
        /// Device hook: the user leaves the scanner; the open scan ends with no result.
        /// </summary>
        public static void CancelScan()
        {
            lock (camera)
            {
                open?.TrySetResult(null);
                open = null;
            }
        }

        /// <summary>
        /// Opens the scanner until the camera sees a code (or the user leaves it).
        /// </summary>
        public Task<Result> Scan()
        {
            lock (camera)
            {
                open?.TrySetResult(null);
                open = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
                var task = open.Task;
                Read();
                return task;
            }
        }

        static void Read()
        {
            if (open != null && seen != null)
            {
                open.TrySetResult(new Result(seen, null, null, BarcodeFormat.QR_CODE));
                open = null;
                seen = null;
            }
        }
    }
}
