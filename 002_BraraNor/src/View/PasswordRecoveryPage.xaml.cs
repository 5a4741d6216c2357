using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// Popup from the re-authenticate popup's "Need help": asks the zone to e-mail password
    /// recovery details for a user name and e-mail address.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordRecoveryPage : GarnoTecPopupPage
    {
        public PasswordRecoveryPage()
        {
            InitializeComponent();
        }
    }
}
