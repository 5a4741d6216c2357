/*
 * Shows a caption label above a date picker whose range starts at 2000-01-01 and ends at
 * 2099-12-31. When the binding context becomes a DateTimePickerViewModel, the caption comes from
 * its Label, and future dates can be blocked.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraraNor.ViewModel;

namespace BraraNor.View.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class DateTimePicker : Grid
    {
        public DateTimePicker()
        {
            this.InitializeComponent();
            this.datePicker.MinimumDate = new DateTime(2000, 1, 1);
            this.datePicker.MaximumDate = new DateTime(2099, 12, 31);
        }

        /// <summary>
        /// Chaining to this() first builds the controls, so the handler triggered by this
        /// assignment can use them.
        /// </summary>
        public DateTimePicker(DateTimePickerViewModel viewModel) : this()
        {
            this.BindingContext = viewModel;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            DateTimePickerViewModel viewModel = this.BindingContext as DateTimePickerViewModel;

            if (viewModel != null)
            {
                this.CaptionLabel.Text = viewModel.Label;

                if (!viewModel.FutureDateAllowed)
                {
                    // The midnight date keeps today selectable while excluding later days.
                    this.datePicker.MaximumDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                }
            }
        }
    }
}
