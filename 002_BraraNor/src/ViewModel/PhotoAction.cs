/*
 * Lists eight values for photo actions, with None standing for no action.
 */
namespace BraraNor.ViewModel
{
    public enum PhotoAction
    {
        Take,
        Select,
        Delete,
        Save,
        Annotate,
        View,
        None,
        Share
    }
}
