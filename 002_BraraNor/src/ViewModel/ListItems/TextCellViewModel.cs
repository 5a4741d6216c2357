/*
 * List row holding a main text and a detail line, both set by the constructor. Subclasses tag
 * their row kind through ItemType.
 */
namespace BraraNor.ViewModel.ListItems
{
    public class TextCellViewModel : ListViewItemViewModel
    {
        public TextCellViewModel(string text, string detail)
        {
            this.Text = text;
            this.Detail = detail;
        }

        public string Text { get; set; }
        public string Detail { get; set; }
    }
}
