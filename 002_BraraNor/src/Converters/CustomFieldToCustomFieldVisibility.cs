/*
 * Value converters that show only the editor matching a custom field's type. The abstract base
 * compares the bound CustomFieldViewModel's Type with the type its subclass fixed. The four
 * subclasses set Date, Lookup, Numeric and Text through the base constructor and take no
 * arguments, so XAML can create them directly.
 */
using System;
using System.Globalization;
using BraraNor.ViewModel;
using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;

namespace BraraNor.Converters
{
    /// <summary>
    /// True when the custom field (a CustomFieldViewModel) is of the converter's kind, so only its
    /// editor shows.
    /// </summary>
    public abstract class CustomFieldTypeToVisibility : IValueConverter
    {
        /// <summary>
        /// Set once in the constructor and never changed, so each converter instance answers for a
        /// single field type.
        /// </summary>
        private readonly CustomFieldViewModelType type;

        protected CustomFieldTypeToVisibility(CustomFieldViewModelType type)
        {
            this.type = type;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a CustomFieldViewModel, null included, yields false, so no
            // editor shows until a field is bound. For a Date field, only the Date converter
            // returns true.
            return value is CustomFieldViewModel field && field.Type == type;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visibility flows one way only: writing back throws.
            throw new NotSupportedException();
        }
    }

    public class CustomFieldToCustomDateFieldVisibility : CustomFieldTypeToVisibility
    {
        public CustomFieldToCustomDateFieldVisibility() : base(CustomFieldViewModelType.Date) { }
    }

    public class CustomFieldToCustomLookupFieldVisibility : CustomFieldTypeToVisibility
    {
        public CustomFieldToCustomLookupFieldVisibility() : base(CustomFieldViewModelType.Lookup) { }
    }

    public class CustomFieldToCustomNumericFieldVisibility : CustomFieldTypeToVisibility
    {
        public CustomFieldToCustomNumericFieldVisibility() : base(CustomFieldViewModelType.Numeric) { }
    }

    public class CustomFieldToCustomTextFieldVisibility : CustomFieldTypeToVisibility
    {
        public CustomFieldToCustomTextFieldVisibility() : base(CustomFieldViewModelType.Text) { }
    }
}
