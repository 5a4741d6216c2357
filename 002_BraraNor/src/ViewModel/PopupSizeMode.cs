/*
 * Lists two popup sizes, full and small.
 */
namespace BraraNor.ViewModel
{
    public enum PopupSizeMode
    {
        Full,
        Small
    }
}
