/*
 * Builds the layout from its compiled XAML, then shows the outer content view's shadow on every
 * platform except iOS.
 */
using BraraNor.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryPicker : StackLayout
    {
        public EntryPicker ()
		{
			InitializeComponent ();

		    OuterContentView.HasShadow = Device.RuntimePlatform != "iOS";
        }
    }
}
