/*
 * Creates the preferences page and gives it a fresh UserPreferencesViewModel as binding context
 * before loading its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;
using BraraNor.View.ListItems;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPreferencesPage : GarnoTecPage
    {
        public UserPreferencesPage()
        {
            // Assigned before InitializeComponent, so the XAML's bindings find the view model as
            // soon as they are created.
            this.BindingContext = new UserPreferencesViewModel();
            InitializeComponent();
        }
    }
}
