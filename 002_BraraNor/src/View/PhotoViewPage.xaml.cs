/*
 * Code-behind for a XAML-compiled page derived from GarnoTecPage, adding no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoViewPage : GarnoTecPage
    {
        public PhotoViewPage()
        {
            // Builds the controls declared in the XAML, so nothing may touch them before this
            // call.
            InitializeComponent();
        }
    }
}
