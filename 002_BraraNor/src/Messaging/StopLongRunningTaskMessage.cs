namespace BraraNor.Messaging
{
    /// <summary>
    /// Asks the platform to stop the background sync ("StopSync").
    /// </summary>
    public class StopLongRunningTaskMessage
    {
    }
}
