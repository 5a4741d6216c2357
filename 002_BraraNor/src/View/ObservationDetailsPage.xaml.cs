using BraraNor.ViewModel;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    /// <summary>
    /// The details of one observation, opened modally from the checklist or the observation list.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObservationDetailsPage : GarnoTecPage
    {
        /// <summary>
        /// Guards the one-time load.
        /// </summary>
        bool loaded = false;

        public ObservationDetailsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!loaded)
            {
                loaded = true;
                await (ViewModel as ObservationDetailsViewModel).LoadAsync();
            }
        }
    }
}
