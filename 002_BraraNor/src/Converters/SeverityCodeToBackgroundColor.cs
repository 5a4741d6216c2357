using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// A severity's badge: red for a life threat, orange for high, yellow for medium, none
    /// otherwise.
    /// </summary>
    public class SeverityCodeToBackgroundColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case "SEVERITY_LIFE_THREAT": return Color.FromHex("#C62828");
                case "HIGH": return Color.FromHex("#EF6C00");
                case "MEDIUM": return Color.FromHex("#F9A825");
                default: return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
