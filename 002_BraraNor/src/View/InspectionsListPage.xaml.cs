/*
 * Lists inspections and lets the user continue one or add one from a scanned QR code. Each time
 * the page appears, the view model reloads the list. On the first appearance only, saved
 * observation details are resumed behind a loading popup and then cleared. QR events from the
 * shared dispatcher go to the view model until Dispose detaches the handler.
 */
using BraraNor.Events;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraraNor.ViewModel.ListItems;
using BraraNor.Logging;
using BraraNor.Services;
using Rg.Plugins.Popup.Extensions;


namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InspectionsListPage : GarnoTecPage, IDisposable
	{
        /// <summary>
        /// Cleared on the first OnAppearing whether or not there is state to recover, so recovery
        /// is tried at most once per page instance.
        /// </summary>
        bool firstLoad = true;
		public InspectionsListPage ()
		{
            InitializeComponent();

            ViewModel = new ViewModel.InspectionsListViewModel
            {
                NavigationDelegate = this,
            };
            BindingContext = ViewModel;

            DispatcherService.Instance.QRCodeEvent += Instance_OnQRCodeDetected;
        }

        protected override async void OnAppearing()
        {
            // The list is reloaded before any recovery check, so it is current when a saved
            // observation is continued.
            await (ViewModel as ViewModel.InspectionsListViewModel).ReloadScreen();

            var state = StateService.Instance.GetObservationDetailsState();
            if (state != null && firstLoad)
            {
                try
                {
                    // Cleared before the first await, so an OnAppearing that starts while recovery
                    // is still running skips this block.
                    firstLoad = false;
                    var vm = new ViewModel.LoadingPopupViewModel()
                    {
                        Text = Strings.enUS.LabelCodes.RecoveringWorkMessage
                    };
                    await Navigation.PushPopupAsync(new LoadingPopupPage(vm), false);

                    // The popup stays open while ContinueObservation runs; a failure closes it too.
                    await (BindingContext as ViewModel.InspectionsListViewModel)?.ContinueObservation(state);
                    await Navigation.PopPopupAsync(false);
                    App.CurrentApp.ChangeMenuIsPresented(false);               
                }
                catch (Exception e)
                {
                    await Log.Instance.Write(e.Message);
                    await Navigation.PopPopupAsync(false);
                }
                finally
                {
                    // Saved state is cleared whether recovery succeeded or failed, so a failing
                    // observation is not retried on later launches.
                    StateService.Instance.SetObservationDetailsState(null);
                }
            }

            firstLoad = false;

            base.OnAppearing();
        }

        private async void Instance_OnQRCodeDetected(object caller, int qrCode)
        {
            await (BindingContext as ViewModel.InspectionsListViewModel)?.doAddInspection(qrCode);
        }

        private async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Handle the item selection.
            if (this.BindingContext is ViewModel.InspectionsListViewModel && e.SelectedItem is InspectionsListItemViewModel)
            {
               await (this.BindingContext as ViewModel.InspectionsListViewModel).ContinueInspection((e.SelectedItem as InspectionsListItemViewModel));
            }
        
            // Resetting the selection lets the same row be tapped again to raise another
            // ItemSelected.
            InspectionsList.SelectedItem = null;
        }

        public void Dispose()
        {
            // The dispatcher is a shared instance, so without this the page would keep receiving
            // QR codes after it is discarded.
            DispatcherService.Instance.QRCodeEvent -= Instance_OnQRCodeDetected;
        }
    }
}
