/*
 * Popup page that rebinds to its view model each time it appears and stays open when the
 * background is tapped.
 */
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactCreatePage : GarnoTecPopupPage
    {
        public ContactCreatePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Assigned on every appearance, so bindings use whatever ViewModel holds at that
            // moment.
            this.BindingContext = this.ViewModel;
            this.CloseWhenBackgroundIsClicked = false;
        }
    }
}
