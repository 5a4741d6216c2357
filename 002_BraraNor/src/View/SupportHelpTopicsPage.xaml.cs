/*
 * Page that creates and binds a new view model each time it appears and registers itself for
 * navigation; selecting a row asks that view model to show detail.
 */
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupportHelpTopicsPage : GarnoTecPage
	{
		public SupportHelpTopicsPage()
		{
			InitializeComponent();
		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			ViewModel = new SupportHelpTopicsViewModel();
			BindingContext = ViewModel;
			ViewModel.NavigationDelegate = this;
		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Resetting SelectedItem to null below raises the selection event again, and this
			// return ignores that call.
			if (e.SelectedItem == null)
			{
				return;
			}
			((SupportHelpTopicsViewModel)ViewModel).ShowHelpDetail();
			((ListView)sender).SelectedItem = null;
		}
	}
}
