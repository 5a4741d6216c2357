namespace BraraNor.Messaging
{
    /// <summary>
    /// Sent when a background sync stopped because it was cancelled.
    /// </summary>
    public class CancelledMessage
    {
    }
}
