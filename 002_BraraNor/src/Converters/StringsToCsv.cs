using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A list of texts as one comma separated line, e.g. the extra e-mail recipients.
    /// </summary>
    public class StringsToCsv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && !(value is string) ? string.Join(", ", items.Cast<object>()) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
