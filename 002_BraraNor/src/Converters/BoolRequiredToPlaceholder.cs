/*
 * Value converter that turns a required flag into the text LabelService returns for the key
 * Required or Optional.
 */
using System;
using System.Globalization;
using BraraNor.Services;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// The placeholder of an empty picker: "Required" or "Optional".
    /// </summary>
    public class BoolRequiredToPlaceholder : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boolean true, null included, gives the Optional label.
            return LabelService.Instance.GetLabel(value is bool required && required ? "Required" : "Optional");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only: a two-way binding would throw here when writing back.
            throw new NotSupportedException();
        }
    }
}
