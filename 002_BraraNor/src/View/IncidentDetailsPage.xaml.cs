/*
 * Page that loads its XAML layout and ignores the back button.
 */
using Xamarin.Forms;

namespace BraraNor.View
{
    public partial class IncidentDetailsPage : GarnoTecPage
    {

        public IncidentDetailsPage()
        {
            InitializeComponent();
           
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press handled, so the page is not popped.
            return true;
        }




    }
}
