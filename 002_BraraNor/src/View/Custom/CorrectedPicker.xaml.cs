/*
 * Two tap handlers set IsCorrected to true or false on the control's binding context, but only
 * when that context is a CorrectedPickerViewModel.
 */
using System;
using BraraNor.ViewModel.CustomControls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraraNor.View.Custom
{
    public partial class CorrectedPicker : StackLayout
    {
        public CorrectedPicker()
        {
            InitializeComponent();
        }

        private void CorrectedTapped(object sender, EventArgs e)
        {
            // Taps do nothing unless the binding context is a CorrectedPickerViewModel.
            if(BindingContext != null && BindingContext is CorrectedPickerViewModel)
            {
                (BindingContext as CorrectedPickerViewModel).IsCorrected = true;
            }
        }

        private void NotCorrectedTapped(object sender, EventArgs e)
        {
            // Same check as the handler above, but this handler clears the flag instead of setting
            // it.
            if (BindingContext != null && BindingContext is CorrectedPickerViewModel)
            {
                (BindingContext as CorrectedPickerViewModel).IsCorrected = false;
            }
        }
    }
}
