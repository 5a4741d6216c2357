/*
 * Value converter between DateTime and DateTimeOffset, for controls that bind to the offset form.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A DateTime shown as a DateTimeOffset and back.
    /// </summary>
    public class DateTimeToDateTimeOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // new DateTimeOffset(DateTime) takes the offset from the value's Kind: a UTC value
            // gets a zero offset, and a Local or Unspecified value gets the machine's local
            // offset. A non-date value gives null.
            return value is DateTime dateTime ? new DateTimeOffset(dateTime) : (object)null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // offset.DateTime drops the offset and returns Kind Unspecified, so a round trip keeps
            // the clock time but not the Kind.
            return value is DateTimeOffset offset ? offset.DateTime : (object)null;
        }
    }
}
