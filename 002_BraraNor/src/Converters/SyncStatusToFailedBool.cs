using System;
using System.Globalization;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// The error mark of a sync row shows when the row failed.
    /// </summary>
    public class SyncStatusToFailedBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is SyncItemStatus status && status == SyncItemStatus.Error;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
