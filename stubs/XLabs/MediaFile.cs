// Stands in for XLabs.Platform.Services.Media.MediaFile: a picked photo or video. The Android head only names the type.
namespace XLabs.Platform.Services.Media
{
    public sealed class MediaFile
    {
    }
}
