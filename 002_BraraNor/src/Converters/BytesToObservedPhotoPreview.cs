using System;
using System.Globalization;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A photo's preview bytes as an image; with no photo, the camera icon that invites taking one.
    /// </summary>
    public class BytesToObservedPhotoPreview : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = (value as PhotoViewModel)?.PreviewBytes;
            return bytes != null && bytes.Length > 0 ? ImageSource.FromStream(() => new System.IO.MemoryStream(bytes)) : ImageSource.FromFile("photo_take_icon_45.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
