/*
 * Declares a popup page whose content comes entirely from its compiled XAML.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistHelpPage : GarnoTecPopupPage
    {

        public ChecklistHelpPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
