namespace BraraNor.Messaging
{
    /// <summary>
    /// The sync's current step, shown on the sync screen.
    /// </summary>
    public class SyncStatusMessage
    {
        public SyncStatusMessage(string status)
        {
            Status = status;
        }

        public string Status { get; }
    }
}
