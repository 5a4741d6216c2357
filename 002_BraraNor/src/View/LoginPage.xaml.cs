using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// Where a user logs in to their zone: user name, password and zone URL.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : GarnoTecPage
    {
        public LoginPage()
        {
            InitializeComponent();
            ViewModel = new BraraNor.ViewModel.LoginViewModel { NavigationDelegate = this };
            BindingContext = ViewModel;
        }
    }
}
