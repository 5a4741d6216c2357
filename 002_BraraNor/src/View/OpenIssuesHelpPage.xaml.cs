/*
 * A popup page whose content and behaviour come entirely from its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenIssuesHelpPage : GarnoTecPopupPage
    {
        public OpenIssuesHelpPage()
        {
            InitializeComponent();
        }
    }
}
