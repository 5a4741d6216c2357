using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A date as the lists show it: short date and time in the user's culture.
    /// </summary>
    public class DateTimeFormatConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? date.ToString("g", culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
