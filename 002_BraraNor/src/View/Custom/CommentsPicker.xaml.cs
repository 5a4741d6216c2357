/*
 * Shows a CommentsPickerViewModel's Label in the grid's caption whenever that view model becomes
 * the binding context.
 */
using BraraNor.ViewModel;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public partial class CommentsPicker : Grid
    {
        public CommentsPicker()
        {
            InitializeComponent();
        }

        public CommentsPicker(CommentsPickerViewModel viewModel, StackOrientation layoutOrientation) : this()
        {

            // Chaining to this() loads the XAML first, so CaptionLabel exists when this assignment
            // triggers OnBindingContextChanged.
            BindingContext = viewModel;

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context leaves the caption unchanged.
            if (BindingContext is CommentsPickerViewModel)
            {
                CaptionLabel.Text = ((CommentsPickerViewModel)BindingContext).Label;
            }
        }
    }
}
