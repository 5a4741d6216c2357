using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// Image bytes (a JPEG or PNG file's contents) as an image; no bytes give no image.
    /// </summary>
    public class BytesToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is byte[] bytes && bytes.Length > 0 ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
