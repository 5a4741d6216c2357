using BraraNor.ViewModel;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// The menu drawer of the root page: who is logged in, one row per menu page, and sync.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : GarnoTecPage
    {
        public MenuPage(RootPage rootPage)
        {
            InitializeComponent();
            ViewModel = new MainViewModel(this);
            BindingContext = ViewModel;
        }

        /// <summary>
        /// When the menu shows, the server's latest app version is checked (once per menu) for the upgrade banner.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ((MainViewModel)ViewModel).CheckForNewAppVersionAsync();
        }
    }
}
