using BraraNor.ViewModel.CollectElements;
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    /// <summary>
    /// The picker of a "rating" element: a value picker over the element's rating options.
    /// </summary>
    public class RatingValuePicker : ValuePicker
    {
        public RatingValuePicker(RatingValuePickerViewModel viewModel)
            : base(viewModel, StackOrientation.Vertical)
        {
        }
    }
}
