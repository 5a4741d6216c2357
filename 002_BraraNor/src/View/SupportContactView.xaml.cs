/*
 * Code-behind for a compiled XAML page based on GarnoTecPage; it only builds its markup.
 */
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportContactView : GarnoTecPage
    {
        public SupportContactView()
        {
            // Loads the XAML-declared content; named elements are null before this call.
            InitializeComponent();
        }
    }
}
