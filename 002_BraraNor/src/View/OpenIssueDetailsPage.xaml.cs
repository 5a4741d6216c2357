/*
 * Page that logs and rethrows any failure while building its XAML, then loads its view model's
 * data on the first appearance only.
 */
using System;
using BraraNor.Logging;
using BraraNor.ViewModel;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    public partial class OpenIssueDetailsPage : GarnoTecPage
    {
        /// <summary>
        /// Keeps later appearances, such as returning to this page, from reloading.
        /// </summary>
        bool Loaded = false;

        public OpenIssueDetailsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Log.Instance.Write(e.Message);
                throw;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!Loaded)
            {
                // Set before the await so an appearance during loading starts no second load.
                Loaded = true;
                await (ViewModel as OpenIssueDetailsViewModel).LoadAsync();
            }
        }
    }
}
