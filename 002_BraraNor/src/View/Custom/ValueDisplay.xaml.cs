/*
 * Grid control whose layout comes from its compiled XAML through InitializeComponent.
 */
using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValueDisplay : Grid
    {
        public ValueDisplay()
        {
            InitializeComponent();
        }

        public ValueDisplay(ValueDisplayViewModel viewModel)
        {
            InitializeComponent();
            // Binding the given view model lets the XAML bindings read its values.
            this.BindingContext = viewModel;
        }
    }
}
