/*
 * Shows action items bound to an ActionItemsListViewModel, refreshing it only on first appearance
 * and passing tapped items to its Select method.
 */
using System;
using BraraNor.ViewModel;
using System.Linq;
using Xamarin.Forms;
using System.Resources;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.View
{
    public partial class ActionItemsListPage : GarnoTecPage
    {
        /// <summary>
        /// Set after the first Refresh completes, so returning to the page does not reload the
        /// list.
        /// </summary>
        bool Loaded = false;

        public ActionItemsListPage()
        {
            InitializeComponent();

            ViewModel = new ActionItemsListViewModel { NavigationDelegate = this };
            BindingContext = ViewModel;
        }

        protected override async void OnAppearing()
        {
            if (!Loaded)
            {
                await (ViewModel as ActionItemsListViewModel).Refresh();
                Loaded = true;
            }
            base.OnAppearing();
        }

        async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if(ViewModel is ActionItemsListViewModel && e.SelectedItem != null && e.SelectedItem is ActionItemViewModel)
            {
                await (ViewModel as ActionItemsListViewModel).Select(e.SelectedItem as ActionItemViewModel);
                // Clearing the selection lets the same row be tapped again; the resulting null
                // event is skipped by the check above.
                ItemList.SelectedItem = null;
            }
        }

    }
}
