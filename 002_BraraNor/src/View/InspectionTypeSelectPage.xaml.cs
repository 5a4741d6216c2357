/*
 * Code-behind for an inspection-type popup that forwards each event to the page's ViewModel, cast
 * to InspectionTypeSelectViewModel: items load when the page appears, typing refilters them, and a
 * tapped item is passed to Select.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionTypeSelectPage : GarnoTecPopupPage
    {
        public InspectionTypeSelectPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ((ViewModel.InspectionTypeSelectViewModel)this.ViewModel).LoadItems();
        }

        async void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            ((ViewModel.InspectionTypeSelectViewModel)this.ViewModel).SearchText = e.NewTextValue;
            // SearchText is assigned first so that Update works with the newly typed text.
            await ((ViewModel.InspectionTypeSelectViewModel)this.ViewModel).Update();
        }

        async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            await ((ViewModel.InspectionTypeSelectViewModel)this.ViewModel).Select((ViewModel.MultiSelectItem)e.SelectedItem);
            // Clearing the selection lets the same row be tapped again and still raise
            // ItemSelected.
            ListView.SelectedItem = null;
        }
    }
}
