using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A disabled control (true) is drawn half transparent, an enabled one (false) fully opaque.
    /// </summary>
    public class BoolToDisabled : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? 0.5 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
