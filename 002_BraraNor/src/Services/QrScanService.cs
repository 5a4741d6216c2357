/*
 * Scans a barcode with the ZXing MobileBarcodeScanner and returns its text, or null when the scan
 * gives no result. InitializeScanner prepares the platform IBarcodeScanner only on Android.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using BraraNor.Interfaces;
using BraraNor.Services.Abstraction;
using ZXing.Mobile;

namespace BraraNor.Services
{
    public class QrScanService : IQrScanService
    {
        public void InitializeScanner()
        {
            //initialize scanner for androind
            //iOS doesn't seem to work unless Initialize is called immediately before each call to Scan
            if (Device.RuntimePlatform == "Android")
                DependencyService.Get<IBarcodeScanner>().Initialize();
        }

        public async Task<string> Scan()
        {
            var result = await new MobileBarcodeScanner().Scan();
            // A null result, for example when no code is read, returns null instead of throwing.
            return result?.Text;
        }
    }
}
