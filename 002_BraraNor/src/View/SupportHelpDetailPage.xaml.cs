/*
 * Page code-behind that only loads its compiled XAML layout when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupportHelpDetailPage : GarnoTecPage
	{
		public SupportHelpDetailPage()
		{
			InitializeComponent();
		}
	}
}
