/*
 * Creates the incidents page from compiled XAML and binds it to a new incident list view model.
 */
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentsPage : GarnoTecPage
    {
        public IncidentsPage()
        {
            InitializeComponent();
            // The page itself serves as the view model's navigation delegate.
            ViewModel = new IncidentListViewModel { NavigationDelegate = this };
            BindingContext = ViewModel;
        }
    }
}
