using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// The popup over the login page that starts single sign-on for a zone URL.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginSingleSignOnPage : GarnoTecPopupPage
    {
        public LoginSingleSignOnPage()
        {
            InitializeComponent();
        }
    }
}
