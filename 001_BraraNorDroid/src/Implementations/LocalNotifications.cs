/*
 * Posts an immediate local notification whose tap opens MainActivity with the category id as an
 * intent extra. It goes to a fixed channel with the default notification sound and maximum
 * priority, and is dismissed when tapped.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using BraraNor.Interfaces;
using BraraNor.Logging;

[assembly: Xamarin.Forms.Dependency(typeof(BraraNor.Droid.Implementations.LocalNotifications))]
namespace BraraNor.Droid.Implementations
{
    public class LocalNotifications : ILocalNotifications
    {
        #region Fields

        /// <summary>
        /// Every notification is posted with this same id, so a new one replaces the one still
        /// showing instead of adding another.
        /// </summary>
        static readonly int NOTIFICATION_ID = 1000;
        static readonly string CHANNEL_ID = "GarnoTec";

        #endregion

        #region Methods
        public void SendLocalNotification(string title, string subtitle, string message, int delay, string categoryID, bool alertRepeats = false)
        {
            Intent showNotifications = new Intent(Application.Context, typeof(MainActivity));
            showNotifications.PutExtra("categoryID", categoryID);
            // Tapping the notification opens MainActivity with categoryID as an extra. OneShot
            // lets the pending intent fire only once; UpdateCurrent puts this categoryID in a pending one.
            var notifyPendingIntent = PendingIntent.GetActivity(Application.Context, 0, showNotifications, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            try
            {
                // The builder is created with the id's text as its channel, but the later
                // SetChannelId call replaces it with CHANNEL_ID.
                var builder = new NotificationCompat.Builder(Application.Context, NOTIFICATION_ID.ToString())
                    .SetContentIntent(notifyPendingIntent)
                    .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                    .SetPriority((int)NotificationPriority.Max)
                    .SetChannelId(CHANNEL_ID)
                    .SetCategory(categoryID)
                    .SetAutoCancel(true)
                    .SetContentTitle(title)
                    .SetSmallIcon(Resource.Drawable.eventlogo_75_wo_text)
                    .SetContentText(message);

                var notificationManager = NotificationManagerCompat.From(Application.Context);
                notificationManager.Notify(NOTIFICATION_ID, builder.Build());
            }
            catch (Exception ex)
            {
                // Failures while building or posting are logged with message and stack trace and
                // are not passed to the caller.
                new Log().WriteAsync( new string[] {ex.Message, ex.StackTrace });
            }
        }
        #endregion

    } //LocalNotifications

} //BraraNor.Droid.Implementations
