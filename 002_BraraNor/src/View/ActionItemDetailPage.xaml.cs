/*
 * Code-behind for a XAML-compiled page whose constructor only builds the controls declared in its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionItemDetailPage : GarnoTecPage
    {
        public ActionItemDetailPage()
        {
            InitializeComponent();
        }
    }
}
