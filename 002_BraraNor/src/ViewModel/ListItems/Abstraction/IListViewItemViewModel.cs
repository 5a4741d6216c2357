/*
 * Declares a settable item type string for list view item models.
 */
namespace BraraNor.ViewModel.ListItems.Abstraction
{
    public interface IListViewItemViewModel
    {
        string ItemType { get; set; }
    }
}
