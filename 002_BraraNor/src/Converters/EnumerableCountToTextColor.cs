using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// Chosen items are written in the label colour; the placeholder of an empty list in grey.
    /// </summary>
    public class EnumerableCountToTextColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable items && items.GetEnumerator().MoveNext() ? Constants.LabelColor : Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
