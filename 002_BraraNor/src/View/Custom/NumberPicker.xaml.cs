/*
 * Shows the caption of a NumberPickerViewModel: each time the binding context changes to one, its
 * Label is copied into CaptionLabel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberPicker : Grid
    {
        public NumberPicker()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is NumberPickerViewModel)
            {
                // Any other binding context, including null, leaves the caption's previous text
                // unchanged.
                CaptionLabel.Text = ((NumberPickerViewModel)BindingContext).Label;
            }
        }
    }
}
