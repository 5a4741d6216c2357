using System;
using System.Globalization;
using BraraNor.ViewModel.Enumerations;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// An observation's count box: green for a safe one, red for an unsafe one.
    /// </summary>
    public class ObservationTypeToBgColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ObservationType type && type == ObservationType.Unsafe ? Color.FromHex("#C62828") : Color.FromHex("#2E7D32");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
