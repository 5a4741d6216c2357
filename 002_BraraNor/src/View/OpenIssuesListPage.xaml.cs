using System;
using System.Threading;
using BraraNor.ViewModel;
using BraraNor.ViewModel.ListItems;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// The open issues list (a menu page): rebuilt from local storage each time it appears; rows
    /// load their thumbnails as they scroll into view, and a tap opens the issue's details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenIssuesListPage : GarnoTecPage, IDisposable
    {
        /// <summary>
        /// Cancels the thumbnail loads of the rows when the page goes away.
        /// </summary>
        CancellationTokenSource thumbnailLoads = new CancellationTokenSource();

        public OpenIssuesListPage()
        {
            InitializeComponent();

            ViewModel = new OpenIssuesListViewModel { NavigationDelegate = this };
            BindingContext = ViewModel;
        }

        OpenIssuesListViewModel ListViewModel => ViewModel as OpenIssuesListViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (thumbnailLoads.IsCancellationRequested)
            {
                thumbnailLoads = new CancellationTokenSource();
            }
            ListViewModel.RefreshEntireList();
            ListViewModel.Loading = false;
        }

        protected override void OnDisappearing()
        {
            thumbnailLoads.Cancel();
            base.OnDisappearing();
        }

        async void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as OpenIssuesListItemViewModel;
            if (item != null && item.HasThumbnailImage && item.ThumbnailImage == null)
            {
                try
                {
                    await item.LoadThumbnailImage(thumbnailLoads.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is OpenIssuesListItemViewModel item)
            {
                await ListViewModel.Select(item);
                // Clearing the selection lets the same row be tapped again.
                IssueList.SelectedItem = null;
            }
        }

        public void Dispose()
        {
            thumbnailLoads.Cancel();
            ListViewModel.Dispose();
        }
    }
}
