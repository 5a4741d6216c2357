/*
 * Binds the page to a support view model, and on a list tap awaits that model's support screen
 * before clearing the selection.
 */
using System;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using Xamarin.Forms;

using Lex.Db;


namespace BraraNor.View
{
    public partial class SupportPage : GarnoTecPage
    {
        public SupportPage()
        {
            InitializeComponent();

            this.ViewModel = new ViewModel.SupportViewModel();
            this.BindingContext = this.ViewModel;
            this.ViewModel.NavigationDelegate = this;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with null, which returns here.
            if (e.SelectedItem == null)
            {
                return;
            }

            await (this.ViewModel as ViewModel.SupportViewModel)?.ShowSupportScreen();

            ListView myListView = sender as ListView;
            // Deselecting lets the same row be tapped again.
            if (myListView != null)
                myListView.SelectedItem = null;
        }
    }
}
