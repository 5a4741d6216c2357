using System;
using System.Globalization;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// The contractor picker's Add and Associate buttons are lower on a phone in landscape, where the
    /// screen has little height.
    /// </summary>
    public class AddContractorButtonHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool phoneAndLandscape && phoneAndLandscape ? 36.0 : 50.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
