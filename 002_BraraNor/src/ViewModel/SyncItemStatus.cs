/*
 * Lists the states of a sync item: none, processing, success or error.
 */
namespace BraraNor.ViewModel
{
    public enum SyncItemStatus
    {
        None,
        Processing,
        Success,
        Error
    }
}
