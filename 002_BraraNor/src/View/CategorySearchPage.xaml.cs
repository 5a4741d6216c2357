/*
 * Runs a category search popup. When it appears, it focuses the search bar, gives the view model
 * four new data providers from the service locator if needed, and then awaits the view model's
 * Load. When it disappears, it disposes those four providers. Each text change copies the new text
 * into the view model and then awaits its search update.
 */
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Resources;
using BraraNor.Services;
using BraraNor.ViewModel;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    public partial class CategorySearchPage : GarnoTecPopupPage
    {
        private Task DelayTask;
        CancellationTokenSource CancelSource = new CancellationTokenSource();

        public CategorySearchPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            searchBar.Focus();

            var vm = ViewModel as CategorySearchViewModel;
            // Only the category provider is tested, but the result decides for all four providers,
            // so they are replaced together and must be disposed together.
            if (vm.CategoryProvider == null || vm.CategoryProvider.disposedValue)
            {
                vm.CategoryProvider = (CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true);
                vm.ObservationProvider = (ObservationProvider)ServiceLocator.Current.Get<IObservationProvider>(true);
                vm.InspectionTypeProvider = (InspectionTypeProvider)ServiceLocator.Current.Get<IInspectionTypeProvider>(true);
                vm.UnsafeDetailsProvider = (UnsafeDetailsProvider)ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true);
            }

            await vm.Load();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var vm = ViewModel as CategorySearchViewModel;
            // All four providers are disposed on leaving, so the next OnAppearing depends on
            // CategoryProvider's disposedValue to fetch fresh instances.
            vm.CategoryProvider.Dispose();
            vm.ObservationProvider.Dispose();
            vm.InspectionTypeProvider.Dispose();
            vm.UnsafeDetailsProvider.Dispose();
        }

        private async void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            (ViewModel as CategorySearchViewModel).SearchText = e.NewTextValue;         
            // Each keystroke starts its own update without waiting for earlier ones to finish, so
            // several updates can run at once.
            await (ViewModel as CategorySearchViewModel).UpdateSearchResults();
        }
    }
}
