using System.Threading.Tasks;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

namespace BraraNor.Services
{
    /// <summary>
    /// Push registration of the signed-in user. The device's push token is tied to the user's
    /// endpoint (zone, user, token), which is kept in settings until the user signs out.
    /// </summary>
    public class RemoteNotificationService
    {
        private static readonly RemoteNotificationService instance = new RemoteNotificationService();

        public static RemoteNotificationService Instance => instance;

        private RemoteNotificationService()
        {
        }

        /// <summary>
        /// The platform fetches the device's push token and then calls
        /// RegisterWithCloudNotificationService with it.
        /// </summary>
        public void RegisterCurrentUserForPushNotifications()
        {
            if (ServiceLocator.Current.Get<ILoginService>().CurrentAccount != null)
            {
                DependencyService.Get<IRemoteNotificationSignup>()?.Register();
            }
        }

        /// <summary>
        /// Nothing happens without a token or a signed-in user.
        /// </summary>
        public async Task RegisterWithCloudNotificationService(string token)
        {
            var account = ServiceLocator.Current.Get<ILoginService>().CurrentAccount;
            if (string.IsNullOrEmpty(token) || account == null)
            {
                return;
            }

            var endpoint = $"{account.ZoneUrl}/{account.Username}/{token}";
            SettingsService.Instance.SNSEndpointARN = endpoint;
            await Log.Instance.Write("Registered for push notifications: " + endpoint);
        }

        public async Task UnregisterWithCloudNotificationService(string token)
        {
            var endpoint = SettingsService.Instance.SNSEndpointARN;
            if (string.IsNullOrEmpty(endpoint))
            {
                return;
            }

            SettingsService.Instance.SNSEndpointARN = string.Empty;
            await Log.Instance.Write("Unregistered from push notifications: " + endpoint);
        }
    }
}
