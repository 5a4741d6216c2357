/*
 * Text cell that offers to start a new form. The label "Survey" gives the text "Start New Survey"
 * with an empty detail.
 */
using Xamarin.Forms;

namespace BraraNor.ViewModel.ListItems
{
    public class StartCollectListItemViewModel : TextCellViewModel
    {
        public StartCollectListItemViewModel(string label)
            : base($"Start New {label}", string.Empty)
        {
            ItemType = ListItemType.StartNewForm;
        }

    }
}
