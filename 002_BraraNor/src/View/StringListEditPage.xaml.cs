/*
 * Code-behind for a popup page whose only behavior is building its XAML-declared layout when
 * constructed.
 */
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using XLabs.Forms.Controls;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraraNor.View
{
    public partial class StringListEditPage : GarnoTecPopupPage
    {
		public StringListEditPage()
		{
			// Creates the controls declared in the paired XAML; named elements stay null until
			// this runs.
			InitializeComponent();
		}
    }
}
