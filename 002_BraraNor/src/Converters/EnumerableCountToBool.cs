/*
 * Value converter that reports whether a sequence has any element.
 */
using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// True when the list has at least one item.
    /// </summary>
    public class EnumerableCountToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first element is requested, so a long or lazy sequence is never walked to
            // count it. Null and non-sequences give false. A string is also IEnumerable, so
            // non-empty text gives true.
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
