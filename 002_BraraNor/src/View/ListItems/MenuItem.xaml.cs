/*
 * Grid whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.ListItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuItem : Grid
    {
        public MenuItem()
        {
            // Builds the XAML-defined children; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
