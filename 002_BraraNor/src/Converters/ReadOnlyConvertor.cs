/*
 * Value converter from a read-only flag to the number used to dim a row.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A read-only row is dimmed.
    /// </summary>
    public class ReadOnlyConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boolean true gives 0.4. Anything else, null included, gives 1.0.
            return value is bool readOnly && readOnly ? 0.4 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
