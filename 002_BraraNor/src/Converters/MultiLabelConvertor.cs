using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// The first three chosen items, one a line; the picker says how many more there are.
    /// </summary>
    public class MultiLabelConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable<MultiSelectItem> items ? string.Join(Environment.NewLine, items.Take(3).Select(i => i.DisplayValue)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
