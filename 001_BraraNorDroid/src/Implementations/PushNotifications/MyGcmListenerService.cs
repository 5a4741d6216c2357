/*
 * Handles incoming GCM push messages. It first makes sure the app services are initialised, then
 * turns the message data into a local notification, but only while an account is logged in. The
 * text comes from "body", or from "message" when body is blank, and the title comes from "title".
 * When the data carries an integer actionItemID, that id goes into the extras, Xamarin.Forms is
 * started with them, and, if the device is online, action items are downloaded and any existing
 * list view model is refreshed. SendNotification then posts an alert whose tap reopens
 * MainActivity with those same extras.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.OS;
using Android.Util;
using BraraNor.Logging;
using BraraNor.Services;
using BraraNor.ViewModel;
using System.Threading;

namespace BraraNor.Droid.Implementations.PushNotifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class MyGcmListenerService : GcmListenerService
    {
        // Keys read from the push payload Bundle. The last value is the title shown when the
        // payload has none.
        readonly string GCM_MESSAGE_BODY_KEY = "body";
        readonly string GCM_MESSAGE_MESSAGE_KEY = "message";
        readonly string GCM_MESSAGE_TITLE_KEY = "title";
        readonly string GCM_MESSAGE_DEFAULT_TITLE = "GarnoTec";

        public override async void OnMessageReceived(string from, Bundle data)
        {
            // With no activity alive, OnDestroy has unregistered the services (or no activity has made them).
            if (MainActivity.launchCount.Get() == 0)
                await App.InitServicesAsync();
            if (LoginService.Instance.CurrentAccount != null)
            {
                var fallbackMessage = data.GetString(GCM_MESSAGE_MESSAGE_KEY);
                var messageBodyText = data.GetString(GCM_MESSAGE_BODY_KEY);
                // A body that is null, empty or only whitespace falls back to the "message" value,
                // which may itself be null.
                string messageBody = !string.IsNullOrWhiteSpace(messageBodyText) ? messageBodyText : fallbackMessage;

                var messageTitle = data.GetString(GCM_MESSAGE_TITLE_KEY);

                Bundle extras = new Bundle();
                if (data.ContainsKey("actionItemID"))
                {
                    var actionItemIdString = data.GetString("actionItemID");
                    // A non-numeric id such as "abc" fails to parse, so the extras stay empty, no
                    // download happens, and the notification is still posted without an id.
                    var isActionItemID = int.TryParse(actionItemIdString, out int id);
                    if (isActionItemID)
                    {
                        extras.PutInt("actionItemID", id);
                        MainActivity.Instance.InitXamForms(extras);

                        Connectivity connectivity = new Connectivity();
                        if (connectivity.IsInternetAvailable())
                        {
                            var cts = new CancellationTokenSource();
                            try
                            {
                                // The notification is posted only after this download finishes, so a
                                // slow download delays the alert; a failed one is logged and the alert still posted.
                                await DownloadService.Instance.DownloadActionItemsAsync(cts.Token);

                                // The refresh runs only when the view model has already been
                                // created, so Get is called only for an existing instance.
                                if (ViewModelLocator.Instance.HasViewModel<ActionItemsListViewModel>())
                                    await ViewModelLocator.Instance.Get<ActionItemsListViewModel>().Refresh();
                            }
                            catch (System.Exception e)
                            {
                                await BraraNor.Logging.Log.Instance.LogException(e);
                            }
                        }
                    }
                }


                SendNotification(messageTitle, messageBody, extras);
            }
        }

        void SendNotification(string title, string message, Bundle extras)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // If MainActivity is already in the task, ClearTop closes the activities above it
            // instead of stacking a new copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtras(extras);

            // Request code 0 and notification id 0 are reused every time, so each new alert
            // replaces the previous one, and UpdateCurrent puts its extras in the pending intent.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
            NotificationChannel channel = null;


            // The large icon comes from the default drawable, which is cast to BitmapDrawable to
            // get its Bitmap.
            Android.Graphics.Bitmap _defaultIcon = ((Android.Graphics.Drawables.BitmapDrawable)this.ApplicationContext.GetDrawable(Resource.Drawable.@default)).Bitmap;
            var notificationBuilder = new Notification.Builder(this)
                    .SetSmallIcon(Resource.Drawable.status_alert_notification)
                    .SetContentTitle(string.IsNullOrEmpty(title) ? GCM_MESSAGE_DEFAULT_TITLE : title)
                    .SetContentText(message)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetLargeIcon(_defaultIcon);

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

            // Android O and later drop notifications that have no channel. Creating an existing
            // channel again with the same values does nothing.
            if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.O)
            {
                channel = new NotificationChannel("default", "GarnoTec", NotificationImportance.Default);
                notificationBuilder.SetChannelId("default");
                notificationManager.CreateNotificationChannel(channel);
            }

            notificationManager.Notify(0, notificationBuilder.Build());
        }
    }
}
