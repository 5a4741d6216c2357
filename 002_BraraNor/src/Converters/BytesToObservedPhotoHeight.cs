using System;
using System.Globalization;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A photo takes the cell's height (-1, no request); the camera icon is drawn small.
    /// </summary>
    public class BytesToObservedPhotoHeight : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = (value as PhotoViewModel)?.PreviewBytes;
            return bytes != null && bytes.Length > 0 ? -1d : 45d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
