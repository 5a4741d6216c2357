/*
 * A full-screen checklist page that hides the navigation bar and back button, ignores the hardware
 * back press, and wires its buttons to commands from a CheckListViewModel whenever the binding
 * context becomes one. The view model is initialized the first time the page appears, and the
 * Loaded flag stops later appearances from repeating that.
 */
using System;
using System.Threading.Tasks;
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckListPage : GarnoTecPage
    {
        /// <summary>
        /// Set only after InitializeAsync completes.
        /// </summary>
        bool Loaded = false;
        public CheckListPage()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again and raise the event again.
            ItemsListView.SelectedItem = null;
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so this page cannot be left that way.
            return true;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is CheckListViewModel)
            {
                var viewModel = BindingContext as CheckListViewModel;
                // QrEnabled is read once here, so a later change to it does not update the
                // button's visibility.
                QrCodeButton.IsVisible = viewModel.QrEnabled;
                QrCodeButton.Command = viewModel.ScanQRCommand;
                InspectionEditButton.Command = viewModel.EditInspection;
                ChecklistHelpButton.Command = viewModel.CheckListHelp;
                CategorySearchButton.Command = viewModel.CategorySearchClicked;
                FinishInspectionButton.Command = viewModel.FinishInspection;
            }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is CheckListViewModel && Loaded == false)
            {
                await (BindingContext as CheckListViewModel).InitializeAsync(null);
                Loaded = true;
            }
        }

        private async void ResetCategory_Clicked(object sender, EventArgs e)
        {
            if (BindingContext is CheckListViewModel)
            {
                var vm = (BindingContext as CheckListViewModel);

                // The reset runs on a thread-pool thread rather than the UI thread.
                await Task.Run(() => vm.ResetCategoryList());
            }
        }
    }
}
