/*
 * Holds string constants for list item types, each equal to its own name.
 */
namespace BraraNor.ViewModel.ListItems
{
    public static class ListItemType
    {
        public const string StartNewForm = "StartNewForm";
        public const string CollectItemType = "CollectItemType";
    }
}
