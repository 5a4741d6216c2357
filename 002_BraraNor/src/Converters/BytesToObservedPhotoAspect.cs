using System;
using System.Globalization;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A photo fills its cell; the camera icon keeps its shape.
    /// </summary>
    public class BytesToObservedPhotoAspect : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = (value as PhotoViewModel)?.PreviewBytes;
            return bytes != null && bytes.Length > 0 ? Aspect.AspectFill : Aspect.AspectFit;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
