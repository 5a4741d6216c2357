/*
 * A Xamarin.Forms Grid whose layout comes from its XAML; one constructor also binds it to a
 * supplied view model.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public partial class ValueDisplayVertical : Grid
    {
        public ValueDisplayVertical()
        {
            InitializeComponent();
        }

        public ValueDisplayVertical(ViewModel.CustomControls.ValueDisplayViewModel viewModel)
        {
            InitializeComponent();

            // Bindings declared in this control's XAML now resolve against the given view model
            // rather than an inherited context.
            BindingContext = viewModel;
        }
    }
}
