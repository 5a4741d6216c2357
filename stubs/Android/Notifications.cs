// Stands in for Android's notification system (Android.App notifications and pending intents, the support
// library's NotificationCompat, Android.Media's ringtones) and for Android.Widget.Toast: notifications are kept in
// the device's list until tapped or cancelled, toasts are queued for the device to show.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3,
    }

    public enum NotificationPriority
    {
        Max = 2,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        OneShot = 0x40000000,
    }

    /// <summary>
    /// An intent that the device sends later on the app's behalf (e.g. when a notification is tapped).
    /// </summary>
    public class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> live = new List<PendingIntent>();
        readonly Context context;
        readonly PendingIntentFlags flags;
        readonly object app = Application.Context;
        readonly int requestCode;
        bool sent;

        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            this.context = context;
            this.requestCode = requestCode;
            this.flags = flags;
            Intent = intent;
        }

        public Intent Intent { get; private set; }

        /// <summary>
        /// As Android does, an intent like one of the app's pending ones (request code, action, data and class; the
        /// extras aside) gets that one back, with the new extras only under UpdateCurrent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var same = live.FirstOrDefault(p => p.app == Application.Context && p.requestCode == requestCode && p.Intent.ComponentType == intent.ComponentType
                    && p.Intent.Action == intent.Action && p.Intent.Data?.ToString() == intent.Data?.ToString());
                if (same == null)
                {
                    live.Add(same = new PendingIntent(context, requestCode, intent, flags));
                }
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                {
                    same.Intent = intent;
                }
                return same;
            }
        }

        /// <summary>
        /// Starts the activity; a OneShot intent does so only the first time, and is gone after it.
        /// </summary>
        public void Send()
        {
            // A second send of a OneShot intent returns quietly in this stub; Android cancels a
            // one-shot PendingIntent after its first send and throws CanceledException on later
            // ones.
            if (sent && flags.HasFlag(PendingIntentFlags.OneShot))
            {
                return;
            }
            sent = true;
            if (flags.HasFlag(PendingIntentFlags.OneShot))
            {
                lock (live)
                {
                    live.Remove(this);
                }
            }
            context.StartActivity(Intent);
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public string Category { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public int SmallIcon { get; internal set; }
        public override string ToString() => ContentTitle + ": " + ContentText;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon) => Set(() => notification.SmallIcon = icon);
            public Builder SetContentTitle(string title) => Set(() => notification.ContentTitle = title);
            public Builder SetContentText(string text) => Set(() => notification.ContentText = text);
            public Builder SetAutoCancel(bool autoCancel) => Set(() => notification.AutoCancel = autoCancel);
            public Builder SetContentIntent(PendingIntent intent) => Set(() => notification.ContentIntent = intent);
            /// <summary>
            /// The large icon is dropped in this stub, so the built notification has none, unlike
            /// Android's builder, which stores it.
            /// </summary>
            public Builder SetLargeIcon(Graphics.Bitmap b) => this;
            public Builder SetChannelId(string channelId) => Set(() => notification.ChannelId = channelId);
            internal Builder SetCategory(string category) => Set(() => notification.Category = category);
            public Notification Build() => notification;

            Builder Set(Action set)
            {
                set();
                return this;
            }
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public int LightColor { get; set; }
        public bool LightsEnabled { get; private set; }
        public bool VibrationEnabled { get; private set; }
        public long[] VibrationPattern { get; private set; }
        public void EnableLights(bool lights) => LightsEnabled = lights;
        public void EnableVibration(bool vibration) => VibrationEnabled = vibration;
        public void SetVibrationPattern(long[] vibrationPattern) => VibrationPattern = vibrationPattern;
    }

    /// <summary>
    /// The device's notification shade: channels and the notifications posted, one per id.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        readonly List<KeyValuePair<int, Notification>> active = new List<KeyValuePair<int, Notification>>();

        /// <summary>
        /// A channel is made once; making it again leaves the first one.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                // Android updates the name and description of a channel that already exists; this
                // stub keeps the first channel unchanged.
                channels.TryAdd(channel.Id, channel);
            }
        }

        /// <summary>
        /// Posts the notification, replacing the one shown under the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (active)
            {
                Cancel(id);
                active.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }

        public void Cancel(int id)
        {
            lock (active)
            {
                active.RemoveAll(p => p.Key == id);
            }
        }

        public void CancelAll()
        {
            lock (active)
            {
                active.Clear();
            }
        }

        /// <summary>
        /// The notifications shown, oldest first.
        /// </summary>
        public IReadOnlyList<KeyValuePair<int, Notification>> GetActiveNotifications()
        {
            lock (active)
            {
                return active.ToList();
            }
        }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification.Builder builder;

            public Builder(Context context, string channelId)
            {
                builder = new Notification.Builder(context).SetChannelId(channelId);
            }

            public virtual Builder SetContentIntent(PendingIntent intent) => Set(builder.SetContentIntent(intent));
            /// <summary>
            /// Sound and priority are dropped in this stub and never reach the built notification,
            /// whereas Android's compat builder stores both on it.
            /// </summary>
            public virtual Builder SetSound(Net.Uri sound) => this;
            public virtual Builder SetPriority(int pri) => this;
            public virtual Builder SetChannelId(string channelId) => Set(builder.SetChannelId(channelId));
            public virtual Builder SetCategory(string category) => Set(builder.SetCategory(category));
            public virtual Builder SetAutoCancel(bool autoCancel) => Set(builder.SetAutoCancel(autoCancel));
            public virtual Builder SetContentTitle(string title) => Set(builder.SetContentTitle(title));
            public virtual Builder SetSmallIcon(int icon) => Set(builder.SetSmallIcon(icon));
            public virtual Builder SetContentText(string text) => Set(builder.SetContentText(text));
            public virtual Notification Build() => builder.Build();

            Builder Set(Notification.Builder _) => this;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public void Notify(int id, Notification notification) => NotificationManager.Instance.Notify(id, notification);
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2,
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>
    /// A short message; Show queues it for the device's screen (ActivityThread.TakeToasts).
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and duration are ignored here; Android shows the toast for a short or long
        /// time according to the duration.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public virtual void Show() => App.ActivityThread.ShowToast(text);
    }
}
