/*
 * Settings screen page, titled before its XAML layout is loaded.
 */
using Xamarin.Forms;

namespace BraraNor.View
{
    public partial class SettingsPage : GarnoTecPage
    {
        public SettingsPage()
        {
            Title = "Settings";
            InitializeComponent();
        }
    }
}
