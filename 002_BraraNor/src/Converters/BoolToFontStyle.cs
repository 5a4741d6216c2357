/*
 * Value converter from a selection flag to the font attributes of a row's text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A selected row is written in bold.
    /// </summary>
    public class BoolToFontStyle : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-boolean value falls through to None, so an unset flag shows normal
            // text.
            return value is bool selected && selected ? FontAttributes.Bold : FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way: writing back through a binding throws.
            throw new NotSupportedException();
        }
    }
}
