/*
 * Rebuilds a vertical stack of field editors each time its binding context changes. It chooses
 * each editor control from the field's Type and hands that control the field's Editor view model.
 */
using BraraNor.ViewModel;
using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// Lays out one editor per field of its CustomFieldTableViewModel, in the fields' order.
    /// </summary>
    public class CustomFieldStackLayout : StackLayout
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Clearing first makes a new context replace the old editors instead of adding to
            // them. Any context that is not a table leaves the layout empty.
            Children.Clear();
            if (!(BindingContext is CustomFieldTableViewModel table))
            {
                return;
            }
            foreach (var field in table.Fields)
            {
                switch (field.Type)
                {
                    case CustomFieldViewModelType.Date:
                        // Date and Lookup editors are cast to their concrete view model types, so
                        // an Editor of any other type throws InvalidCastException here.
                        Children.Add(new DateTimePicker((DateTimePickerViewModel)field.Editor));
                        break;
                    case CustomFieldViewModelType.Numeric:
                        Children.Add(new NumberPicker { BindingContext = field.Editor });
                        break;
                    case CustomFieldViewModelType.Lookup:
                        Children.Add(new ValuePicker((ValuePickerViewModel)field.Editor, StackOrientation.Vertical) { Padding = new Thickness(5) });
                        break;
                    // Every other type falls back to an EntryPicker bound to the Editor.
                    default:
                        Children.Add(new EntryPicker { BindingContext = field.Editor });
                        break;
                }
            }
        }
    }
}
