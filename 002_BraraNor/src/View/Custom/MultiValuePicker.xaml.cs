/*
 * Loads a Grid from XAML, drops the outer frame's shadow on iOS, and can bind a supplied view
 * model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;

namespace BraraNor.View.Custom {
	public partial class MultiValuePicker : Grid {
		public MultiValuePicker() {
			InitializeComponent();

			OuterContentView.HasShadow = Device.RuntimePlatform == "iOS" ? false : true;
		}

		/// <summary>
		/// Chaining to this() loads the XAML before the binding context is set.
		/// </summary>
		public MultiValuePicker(MultiValuePickerViewModel viewModel) : this()
		{
			BindingContext = viewModel;
		}
	}
}
