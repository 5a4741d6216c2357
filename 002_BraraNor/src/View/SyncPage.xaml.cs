/*
 * Xamarin.Forms page showing sync status through a SyncPageViewModel, taken from the locator or
 * built from the MainViewModel if that lookup or Init throws. Each appearance polls with a fresh
 * cancellation token, and once polling returns with all six pending counts at zero it continues
 * automatically; disappearing cancels the token.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading;
using Newtonsoft.Json;
using Xamarin.Auth;
using BraraNor.Services;
using BraraNor.ViewModel;
using BraraNor.Model;

using Xamarin.Forms;

namespace BraraNor.View
{
    public partial class SyncPage : GarnoTecPage
    {
        private CancellationTokenSource NetworkStatusCancellationTokenSource;
        public bool Showing { get; private set; }

        public SyncPage()
        {
        }

        public SyncPage(MainViewModel mainViewModel)
        {
            InitializeComponent();
            BaseViewModel viewModel;
            try
            {
                viewModel = ViewModelLocator.Instance.Get<SyncPageViewModel>();
                (viewModel as SyncPageViewModel).Init();
            }
            catch (Exception ex)
            {
                viewModel = new SyncPageViewModel(mainViewModel);
            }
            ViewModel = viewModel;
            ViewModel.NavigationDelegate = this;
            BindingContext = ViewModel;
        }

        protected async override void OnAppearing()
        {
            Showing = true;
            base.OnAppearing();
            SyncPageViewModel vm = (SyncPageViewModel)BindingContext;
            // A new source per appearance, so a token cancelled by an earlier disappearance cannot
            // stop this polling.
            NetworkStatusCancellationTokenSource = new CancellationTokenSource();

            await vm.PollingProcess(NetworkStatusCancellationTokenSource.Token);

            // Checked only after polling returns.
            if (vm.InspectionsCount == 0
                && vm.IssuesCount == 0
                && vm.IncidentsCount == 0
                && vm.ActionItemsCount == 0
                && vm.JhaCount == 0
                && vm.PttCount == 0)
            {
                await vm.Continue();
            }
        }

        protected async override void OnDisappearing()
        {
            Showing = false;
            base.OnDisappearing();
            // Stops the polling started in OnAppearing, which must have run first, since the
            // source is created there.
            NetworkStatusCancellationTokenSource.Cancel();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it does not leave this page.
            return true;
        }
    }
}
