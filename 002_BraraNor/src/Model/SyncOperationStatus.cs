/*
 * Tracks a sync run through five states, including Requested; the members have no explicit values.
 */
namespace BraraNor.Model
{
    public enum SyncOperationStatus
    {
        NotStarted,
        Started,
        Failed,
        Completed,
        Requested
    }
}
