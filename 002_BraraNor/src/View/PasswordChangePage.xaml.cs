using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// Where a logged-in user changes their password; the zone's password policy is fetched each
    /// time the page appears.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordChangePage : GarnoTecPage
    {
        public PasswordChangePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await (ViewModel as BraraNor.ViewModel.PasswordChangeViewModel)?.GetPasswordPolicy();
        }
    }
}
