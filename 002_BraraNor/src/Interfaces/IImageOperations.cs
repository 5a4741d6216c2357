using System.Threading.Tasks;

namespace BraraNor.Interfaces
{
    /// <summary>
    /// Each value is a pixel limit for the longest side; OriginalSize uses a value too large to ever
    /// resize.
    /// </summary>
    public enum ImageOperationsRescaleMode
    {
        OriginalSize = 10000000,       // No rescale
        TabletLarge = 1024,        // Resize largest side to 1024 px, and resize smallest side to same scale factor
        TabletMedium = 600,        // Resize largest side to 600 px, and resize smallest side to same scale factor
        TabletThumbnail = 160,     // Resize largest side to 160 px, and resize smallest side to same scale factor
        PhoneLarge = 800,          // Resize largest side to 800 px, and resize smallest side to same scale factor
        PhoneMedium = 640,         // Resize largest side to 640 px, and resize smallest side to same scale factor
        /// <summary>
        /// Equal to TabletThumbnail, so the two names compare equal and a switch cannot have
        /// separate cases for both.
        /// </summary>
        PhoneThumbnail = 160,      // Resize largest side to 160 px, and resize smallest side to same scale factor
        // The two ScreenWidth modes are multiplied by half the screen density.
        ScreenWidthLarge = 720,
        ScreenWidthSmall = 360,
	}

    public interface IImageOperations
    {
        /// <summary>
        /// The image is resized in place at the given path, with the aspect ratio kept, e.g.
        /// 3000x2000 at 1024 becomes 1024x683.
        /// </summary>
        void Resize(string imageFilePath, ImageOperationsRescaleMode rescaleMode);

        /// <summary>
        /// The result tells whether the photo was saved.
        /// </summary>
        Task<bool> SaveToCameraRoll(string imageFilePath);
    }
}
