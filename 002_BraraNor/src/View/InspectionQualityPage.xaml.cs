/*
 * Code-behind for a page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionQualityPage : GarnoTecPage
	{
		public InspectionQualityPage()
		{
			// Builds the XAML-declared controls; run before touching them.
			InitializeComponent();
		}
	}
}
