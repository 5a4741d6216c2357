/*
 * Code-behind for a compiled XAML page that links its view model's navigation to itself and clears
 * list selections.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomDataEntryPage : GarnoTecPage
    {
        public CustomDataEntryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reassigned on every appearance, after base setup, so navigation targets this page.
            ViewModel.NavigationDelegate = this;
        }

        /// <summary>
        /// Clearing the selection lets the same row be selected again.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
