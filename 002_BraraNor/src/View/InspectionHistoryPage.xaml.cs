/*
 * Code-behind for a XAML-compiled page deriving from GarnoTecPopupPage, adding no logic beyond
 * loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionHistoryPage : GarnoTecPopupPage
    {
        public InspectionHistoryPage()
        {
            // Builds the controls declared in the XAML, so they exist before anything uses them.
            InitializeComponent();
        }
    }
}
