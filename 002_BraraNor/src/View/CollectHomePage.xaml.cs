using System;
using BraraNor.Services;
using BraraNor.ViewModel;
using BraraNor.ViewModel.ListItems;
using BraraNor.ViewModel.ListItems.Abstraction;
using Xamarin.Forms;

namespace BraraNor.View
{
    /// <summary>
    /// A form folder's home list: a row that starts a new form, then the forms saved on the phone
    /// (tap to reopen, Delete in the row's menu).
    /// </summary>
    public partial class CollectHomePage : GarnoTecPage
    {
        public CollectHomePage()
        {
            InitializeComponent();
        }

        protected void SetViewModel(CollectHomeViewModel viewModel)
        {
            ViewModel = viewModel;
            BindingContext = viewModel;
        }

        protected async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ItemList.SelectedItem = null;
            if (e.Item is IListViewItemViewModel item)
            {
                await ((CollectHomeViewModel)ViewModel).SelectItemAsync(item);
            }
        }

        protected void Handle_Delete(object sender, EventArgs e)
        {
            ((CollectHomeViewModel)ViewModel).DeleteFormCommand.Execute(((MenuItem)sender).BindingContext as CollectListItemViewModel);
        }
    }

    /// <summary>
    /// The menu's JHA page.
    /// </summary>
    public class JhaHomePage : CollectHomePage
    {
        public JhaHomePage()
        {
            SetViewModel(new JhaHomeViewModel(ServiceLocator.Current, this));
        }
    }

    /// <summary>
    /// The menu's PTT page.
    /// </summary>
    public class PttHomePage : CollectHomePage
    {
        public PttHomePage()
        {
            SetViewModel(new PttHomeViewModel(ServiceLocator.Current, this));
        }
    }
}
