/*
 * Shows a popup list for picking one item: items load through the view model each time the page
 * appears, and a tap stores the chosen item and runs ActionAndClose on the view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;

namespace BraraNor.View {
    public partial class SimpleItemSelectPage : GarnoTecPopupPage {
        
        public SimpleItemSelectPage() {
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await (ViewModel as SimpleItemSelectViewModel).LoadItems();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // clear on exit, for GC
            ListView = null;
        }

        protected async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            } else
            {
                var vm = BindingContext as SimpleItemSelectViewModel;
                vm.SelectedItem = e.SelectedItem as MultiSelectItem;
                // On a false result, both the view model's and the list's selection are reset so
                // the same item can be tapped again.
                if (!await vm.ActionAndClose())
                {
                    vm.SelectedItem = null;
                    ListView.SelectedItem = null;
                }
                
            }            
        }
    }
}
