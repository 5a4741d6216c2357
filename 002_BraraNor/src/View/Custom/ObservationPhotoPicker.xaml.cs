/*
 * Hands photo taps from the XAML layout to the ObservationPhotoPickerViewModel in its
 * BindingContext, which changes either the observed or the corrected photo.
 */
using BraraNor.ViewModel.CustomControls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ObservationPhotoPicker : StackLayout
	{
		public ObservationPhotoPicker()
		{
			InitializeComponent();
		}

        async void ObservedPhotoTapped(object sender, EventArgs e)
        {
            // The BindingContext must already be an ObservationPhotoPickerViewModel when a tap
            // arrives, because the cast result is used directly.
            await (BindingContext as ObservationPhotoPickerViewModel).ChangeObservedPhoto();
        }

        async void CorrectedPhotoTapped(object sender, EventArgs e)
        {
            await (BindingContext as ObservationPhotoPickerViewModel).ChangeCorrectedPhoto();
        }
    }
}
