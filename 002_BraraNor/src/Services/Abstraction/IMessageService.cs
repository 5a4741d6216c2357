/*
 * Declares one call that passes on a sync status given as a string.
 */
namespace BraraNor.Services.Abstraction
{
    public interface IMessageService
    {
        void UpdateSyncStatus(string status);
    }
}
