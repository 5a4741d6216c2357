/*
 * Value converter that negates a boolean value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// True becomes false and false becomes true.
    /// </summary>
    public class BoolToInverseBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-boolean counts as false and so yields true. For example, null gives
            // true and true gives false.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
