/*
 * Declares one Initialize method for a barcode scanner implementation.
 */
namespace BraraNor.Interfaces
{
    public interface IBarcodeScanner
    {
        void Initialize();
    }
}
