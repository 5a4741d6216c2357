/*
 * Publishes sync status text through Xamarin.Forms MessagingCenter; subscribers must use the
 * SyncStatusMessage type and the same message name to receive it.
 */
using BraraNor.Messaging;
using BraraNor.Services.Abstraction;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace BraraNor.Services
{
    public class MessageService : IMessageService
    {
        public static IMessageService Instance => ServiceLocator.Current.Get<IMessageService>();
        public void UpdateSyncStatus(string status)
        {
            MessagingCenter.Send(new SyncStatusMessage(status), "SyncStatusMessage");
        }
    }
}
