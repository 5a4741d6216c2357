/*
 * Code-behind for an observation list page: its view model loads the list once, on first
 * appearance, and receives each item the user selects.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;


namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObservationListPage : GarnoTecPage
    {
        bool loaded = false;

        public ObservationListPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Fix flyout item from cached by Xamarin Forms
            if (ObservationList.SelectedItem != null)
                ObservationList.SelectedItem = null;

            if (!loaded)
            {
                // Set before awaiting, so appearing again mid-load never starts a second load.
                loaded = true;
                await ((ObservationListViewModel)ViewModel).LoadAsync();
            }
        }

        private async void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null selection, such as after clearing, has nothing to continue with.
            if (e.SelectedItem != null)
            { 
                // ContinueWithItem runs on a thread-pool thread, not the UI thread.
                await Task.Run(() => {
                    ((ObservationListViewModel)ViewModel).ContinueWithItem((ObservationListItemViewModel)e.SelectedItem);
                });
            }
        }
    }
}
