/*
 * Content view for one score element, optionally bound to a given ScoreElementViewModel.
 */
using BraraNor.ViewModel.CollectElements;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    public partial class ScoreElementControl : ContentView
    {
        public ScoreElementControl()
        {
            InitializeComponent();
        }

        public ScoreElementControl(ScoreElementViewModel viewModel)
        {
            // Assigned before InitializeComponent, so bindings start with this view model.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
