/*
 * A grid control that shows the Label of its ValuePickerViewModel binding context as a caption,
 * with a tap frame that has a shadow except on iOS.
 */
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ValuePicker : Grid
    {
        public ValuePicker() {
            InitializeComponent();

            this.TapFrame.HasShadow = Device.RuntimePlatform != Device.iOS;
        }

        /// <summary>
        /// Chains to the parameterless constructor so that CaptionLabel exists before the binding
        /// context is set.
        /// </summary>
        public ValuePicker( ValuePickerViewModel viewModel, StackOrientation layoutOrientation ) : this() {
            this.BindingContext = viewModel;
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            // Any other context type, or null, leaves the caption unchanged.
            if ( this.BindingContext is ValuePickerViewModel ) {
                this.CaptionLabel.Text = ( (ValuePickerViewModel)this.BindingContext ).Label;
            }
        }
    }
}
