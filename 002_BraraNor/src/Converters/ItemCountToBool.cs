/*
 * Value converter from an item count to whether there is anything to show.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// True when the count is above zero.
    /// </summary>
    public class ItemCountToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int matches, so a long or null gives false. Zero and negative counts
            // also give false.
            return value is int count && count > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
