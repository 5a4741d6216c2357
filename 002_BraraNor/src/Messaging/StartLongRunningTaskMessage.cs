namespace BraraNor.Messaging
{
    /// <summary>
    /// Asks the platform to start a background task ("StartSync", "OpenIssuesSync").
    /// </summary>
    public class StartLongRunningTaskMessage
    {
    }
}
