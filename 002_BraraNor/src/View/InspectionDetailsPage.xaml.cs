/*
 * Shows the inspection details with the navigation bar's back button hidden and the hardware back
 * press ignored.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InspectionDetailsPage :  GarnoTecPage
    {
        public InspectionDetailsPage ()
        {
            InitializeComponent ();

            NavigationPage.SetHasBackButton(this, false);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }
          
	}
}
