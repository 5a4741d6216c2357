/*
 * Schedules a local notification with titles, a delay and a category id; repeating is off by
 * default.
 */
namespace BraraNor.Interfaces
{
    public interface ILocalNotifications
    {
        void SendLocalNotification(string title, string subtitle, string message, int delay, string categoryID, bool alertRepeats = false);
    }
}
