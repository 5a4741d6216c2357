/*
 * Declares the pair of methods that register and unregister remote notifications.
 */
namespace BraraNor.Interfaces
{
    public interface IRemoteNotificationSignup
    {
        void Register();
        void Unregister();
    }
}
