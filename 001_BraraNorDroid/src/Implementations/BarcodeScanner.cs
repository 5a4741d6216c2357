/*
 * Registers an IBarcodeScanner whose Initialize hands the Android application instance to ZXing's
 * MobileBarcodeScanner, which has to happen before ZXing scanning is used.
 */
using BraraNor.Interfaces;
using ZXing.Mobile;


[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.BarcodeScanner))]
namespace BraraNor.Droid.Implementations
{
    public class BarcodeScanner : IBarcodeScanner
    {
        #region Methods

        public void Initialize()
        {
            MobileBarcodeScanner.Initialize(BraraNor.Droid.MainApplication.Instance);
        }
        #endregion
    } // BarcodeScanner

} //BraraNor.Droid.Implementations
