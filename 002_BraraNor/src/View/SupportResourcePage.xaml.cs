/*
 * Defines a Xamarin.Forms page built from compiled XAML that keeps its navigation bar visible.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace BraraNor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupportResourcePage : GarnoTecPage
	{
		public SupportResourcePage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);
		}
	}
}
