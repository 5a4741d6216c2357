using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View
{
    /// <summary>
    /// Searchable several-choice popup: a tap turns a row on or off, Save hands the rows chosen
    /// to the view model's callback.
    /// </summary>
    public partial class MultiItemSelectPage : GarnoTecPopupPage
    {
        public MultiItemSelectPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await (ViewModel as MultiItemSelectViewModel).LoadItems();
        }

        private void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is MultiSelectItem item && BindingContext is MultiItemSelectViewModel vm)
            {
                vm.SelectedItem = item;
                ListView.SelectedItem = null;
            }
        }
    }
}
