using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// The accordion arrow of a section header: up while the section is open, down while closed.
    /// </summary>
    public class BoolToImageConvertor : IValueConverter
    {
        public const string Expanded = "arrow_up.png";
        public const string Collapsed = "arrow_down.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(value is bool open && open ? Expanded : Collapsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
