/*
 * Fills the stack with one vertical ValuePicker, padded by 5 on every side, for each child view
 * model of the first ValuePickerTableViewModel bound to it.
 */
using BraraNor.ViewModel;
using BraraNor.ViewModel.CustomControls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValuePickerStackLayout : StackLayout
	{
        /// <summary>
        /// Once set, later binding-context changes, even to another table view model, add no
        /// pickers and leave the existing ones.
        /// </summary>
        bool didLayoutTable;

        public ValuePickerStackLayout()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null or other context type is ignored and leaves the flag unset, so a later table
            // context still builds the pickers.
            if (!didLayoutTable && this.BindingContext != null && this.BindingContext is ValuePickerTableViewModel)
            {
                foreach (ValuePickerViewModel valuePickerVm in (this.BindingContext as ValuePickerTableViewModel).ValuePickerViewModels)
                {
                    ValuePicker valuePicker = new ValuePicker(valuePickerVm, StackOrientation.Vertical);
                    valuePicker.Padding = new Thickness(5, 5, 5, 5);
                    this.Children.Add(valuePicker);
                }
                didLayoutTable = true;
            }
        }
	}
}
