/*
 * Lists sync dimensions after Undefined: zone, uploaded issues, companies and contacts,
 * connection, device info and completion status.
 */
namespace BraraNor.ViewModel
{
    public enum SyncDimensions
    {
        Undefined,
        Zone,
        ModifiedIssuesUploaded,
        NewCompaniesUploaded,
        NewContactsUploaded,
        Connection,
        DeviceInfo,
        CompletionStatus
    }
}
