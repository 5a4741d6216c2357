/*
 * Compiled-XAML popup page that, each time it appears, binds to ViewModel and turns off closing on
 * background clicks.
 */
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyCreatePage : GarnoTecPopupPage {
        public CompanyCreatePage() {
            this.InitializeComponent();
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            // Set after the base handler runs, on every appearance.
            BindingContext = ViewModel;
            CloseWhenBackgroundIsClicked = false;
        }
    }
}
