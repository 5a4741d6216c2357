using BraraNor.ViewModel;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// A popup with a spinner and a message, shown while work the user waits for runs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopupPage : GarnoTecPopupPage
    {
        public LoadingPopupPage()
        {
            InitializeComponent();
        }

        public LoadingPopupPage(LoadingPopupViewModel viewModel) : this()
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
        }
    }
}
