// Stands in for Android's activity manager and the app's main thread (the OS side that Mono.Android talks to):
// it creates the [Application] and the MainLauncher activity, keeps the activity stack, starts services, resolves
// intents against the app's [IntentFilter]s, and gives the device launcher its hooks (deep links, pushes, taps on
// notifications, back key, turning the screen, toasts and intents handed to other apps).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public static class ActivityThread
    {
        static readonly object gate = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Intent> external = new List<Intent>();
        static Package package;
        static int startId;

        /// <summary>
        /// The app's assembly (BraraNor.Droid), where its components and its Resource class are found.
        /// </summary>
        public static Assembly AppAssembly { get; private set; }
        internal static Package Package => package ??= Package.Read(Application.PackageDirectory, AppAssembly);

        /// <summary>
        /// The activity on top, the one the screen shows.
        /// </summary>
        public static Activity Foreground
        {
            get
            {
                lock (gate)
                {
                    return stack.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Device hook: starts the app as Android does at launch: creates the [Application] class, runs its
        /// OnCreate, then starts the activity marked MainLauncher.
        /// </summary>
        public static Application Launch(Assembly app, string packageDirectory)
        {
            AppAssembly = app;
            Application.PackageDirectory = packageDirectory;
            System.IO.Directory.CreateDirectory(Application.PrivateFolder);
            package = null;
            var appType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false));
            var handleCtor = appType?.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
            var application = appType == null ? new Application()
                : handleCtor != null ? (Application)handleCtor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                : (Application)Activator.CreateInstance(appType, true);
            Application.Context = application;
            Guard(application.OnCreate);
            var main = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new ActivityNotFoundException("No activity of " + app.GetName().Name + " has MainLauncher = true");
            StartActivity(new Intent(application, main).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask));
            return application;
        }

        /// <summary>
        /// Device hook: closes the app: destroys its activities and services and terminates the application.
        /// </summary>
        public static void Stop()
        {
            lock (gate)
            {
                foreach (var activity in Enumerable.Reverse(stack).ToList())
                {
                    Destroy(activity);
                }
            }
            List<Type> running;
            lock (services)
            {
                running = services.Keys.ToList();
            }
            foreach (var type in running)
            {
                StopService(new Intent(Application.Context, type));
            }
            if (Application.Context is Application app)
            {
                Guard(app.OnTerminate);
            }
            Application.Context = null;
        }

        /// <summary>
        /// Device hook: the back key, handled by the activity on top.
        /// </summary>
        public static void BackPressed()
        {
            var top = Foreground;
            if (top != null)
            {
                Guard(top.OnBackPressed);
            }
        }

        /// <summary>
        /// Device hook: opens a link (e.g. a scanned deep link) as the browser would: a VIEW intent.
        /// </summary>
        public static void OpenUrl(string url) => StartActivity(new Intent(Intent.ActionView, Net.Uri.Parse(url)));

        /// <summary>
        /// Device hook: a push message arrives for the app's GCM listener service, which handles it on a worker
        /// thread as Play Services does.
        /// </summary>
        public static Task DeliverPush(string from, Bundle data)
        {
            var service = (Gms.Gcm.GcmListenerService)Running(Resolve<Gms.Gcm.GcmListenerService>(new Intent("com.google.android.c2dm.intent.RECEIVE")).First());
            return Task.Run(() => Guard(() => service.OnMessageReceived(from, data)));
        }

        /// <summary>
        /// Device hook: Play Services drops the push token and tells the app's InstanceID listener.
        /// </summary>
        public static void RefreshPushToken()
        {
            Gms.Iid.InstanceID.GetInstance(Application.Context).DeleteToken();
            var listener = (Gms.Iid.InstanceIDListenerService)Running(Resolve<Gms.Iid.InstanceIDListenerService>(new Intent("com.google.android.gms.iid.InstanceID")).First());
            Guard(listener.OnTokenRefresh);
        }

        /// <summary>
        /// Device hook: the user taps a notification in the shade: its intent is sent, and an auto-cancel one goes.
        /// </summary>
        public static void TapNotification(int id)
        {
            var notification = NotificationManager.Instance.GetActiveNotifications().First(p => p.Key == id).Value;
            if (notification.AutoCancel)
            {
                NotificationManager.Instance.Cancel(id);
            }
            notification.ContentIntent?.Send();
        }

        /// <summary>
        /// Device hook: the notifications in the shade, oldest first.
        /// </summary>
        public static IReadOnlyList<KeyValuePair<int, Notification>> Notifications => NotificationManager.Instance.GetActiveNotifications();

        /// <summary>
        /// Device hook: the toasts shown since the last call.
        /// </summary>
        public static IReadOnlyList<string> TakeToasts() => Take(toasts);

        /// <summary>
        /// Device hook: the intents that no component of the app handles, handed to the device's other apps
        /// (mail, phone, settings, share sheet) since the last call.
        /// </summary>
        public static IReadOnlyList<Intent> TakeExternalIntents() => Take(external);

        /// <summary>
        /// Device hook: the user turns the device. It stays as it is while the activity on top fixes its
        /// orientation; returns whether the screen turned.
        /// </summary>
        public static bool Rotate()
        {
            if (Foreground?.RequestedOrientation is ScreenOrientation o && o != ScreenOrientation.Unspecified)
            {
                return false;
            }
            var m = Content.Res.Resources.System.DisplayMetrics;
            (m.WidthPixels, m.HeightPixels) = (m.HeightPixels, m.WidthPixels);
            return true;
        }

        /// <summary>
        /// The way the screen is turned now.
        /// </summary>
        public static ScreenOrientation Orientation =>
            Content.Res.Resources.System.DisplayMetrics.WidthPixels > Content.Res.Resources.System.DisplayMetrics.HeightPixels ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;

        internal static void TurnTo(ScreenOrientation orientation)
        {
            if (orientation != ScreenOrientation.Unspecified && orientation != Orientation)
            {
                var m = Content.Res.Resources.System.DisplayMetrics;
                (m.WidthPixels, m.HeightPixels) = (m.HeightPixels, m.WidthPixels);
            }
        }

        internal static void ShowToast(string text)
        {
            lock (toasts)
            {
                toasts.Add(text);
            }
        }

        /// <summary>
        /// Runs app code as the main thread does: an exception that escapes goes to
        /// AndroidEnvironment.UnhandledExceptionRaiser and, unless a handler marks it handled, on to the caller.
        /// </summary>
        internal static void Guard(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e) when (AndroidEnvironment.RaiseUnhandled(e))
            {
            }
        }

        /// <summary>
        /// The app's components of kind T that the intent names or whose [IntentFilter] takes its action and data.
        /// </summary>
        internal static IEnumerable<Type> Resolve<T>(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                return typeof(T).IsAssignableFrom(intent.ComponentType) ? new[] { intent.ComponentType } : new Type[0];
            }
            var data = intent.Data;
            return (AppAssembly?.GetTypes() ?? new Type[0]).Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract).Where(t =>
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)
                    && (data == null
                        ? f.DataSchemes == null
                        : f.DataSchemes != null && f.DataSchemes.Contains(data.Scheme)
                            && (f.DataHost == null || f.DataHost == data.Host)
                            && (f.DataPath == null || f.DataPath == data.Path))));
        }

        /// <summary>
        /// Starts the activity the intent resolves to. An activity already running gets the intent through
        /// OnNewIntent when it is SingleInstance or SingleTask, on top and SingleTop, or the intent says ClearTop
        /// (the activities above it are closed). An intent no activity of the app takes goes to another app.
        /// </summary>
        internal static void StartActivity(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            var type = Resolve<Activity>(intent).FirstOrDefault();
            if (type == null)
            {
                lock (external)
                {
                    external.Add(intent);
                }
                return;
            }
            lock (gate)
            {
                var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
                var top = stack.LastOrDefault();
                var running = stack.LastOrDefault(a => a.GetType() == type);
                if (running != null && (attribute.LaunchMode == LaunchMode.SingleInstance || attribute.LaunchMode == LaunchMode.SingleTask
                    || intent.Flags.HasFlag(ActivityFlags.ClearTop) || (attribute.LaunchMode == LaunchMode.SingleTop && running == top)))
                {
                    foreach (var above in stack.Skip(stack.IndexOf(running) + 1).Reverse().ToList())
                    {
                        Destroy(above);
                    }
                    Guard(() => running.OnNewIntent(intent));
                    Resume(running);
                    return;
                }
                if (top != null)
                {
                    Pause(top);
                    if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    {
                        Destroy(top);
                    }
                }
                var activity = (Activity)Activator.CreateInstance(type, true);
                activity.Intent = intent;
                Guard(() => activity.OnCreate(null));
                if (activity.IsFinishing)
                {
                    Guard(activity.OnDestroy);
                    ResumeTop();
                    return;
                }
                stack.Add(activity);
                Guard(activity.OnStart);
                Resume(activity);
            }
        }

        internal static void Finish(Activity activity)
        {
            lock (gate)
            {
                if (stack.Contains(activity))
                {
                    Destroy(activity);
                    ResumeTop();
                }
            }
        }

        static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            Pause(activity);
            stack.Remove(activity);
            Guard(activity.OnStop);
            Guard(activity.OnDestroy);
        }

        static void Pause(Activity activity)
        {
            if (activity.Resumed)
            {
                activity.Resumed = false;
                Guard(activity.OnPause);
            }
        }

        static void Resume(Activity activity)
        {
            if (!activity.Resumed)
            {
                activity.Resumed = true;
                Guard(activity.OnResume);
            }
        }

        static void ResumeTop()
        {
            var top = stack.LastOrDefault();
            if (top != null)
            {
                Resume(top);
            }
        }

        /// <summary>
        /// Creates the service if it is not running, then hands it the intent through OnStartCommand.
        /// </summary>
        internal static ComponentName StartService(Intent intent)
        {
            var type = Resolve<Service>(intent).FirstOrDefault();
            if (type == null)
            {
                return null;
            }
            var service = Running(type);
            Guard(() => service.OnStartCommand(intent, StartCommandFlags.None, Interlocked.Increment(ref startId)));
            return new ComponentName(Package.Name, type.FullName);
        }

        internal static bool StopService(Intent intent)
        {
            var type = Resolve<Service>(intent).FirstOrDefault();
            Service service;
            lock (services)
            {
                if (type == null || !services.Remove(type, out service))
                {
                    return false;
                }
            }
            Guard(service.OnDestroy);
            return true;
        }

        static Service Running(Type type)
        {
            Service service;
            lock (services)
            {
                if (services.TryGetValue(type, out service))
                {
                    return service;
                }
                services[type] = service = (Service)Activator.CreateInstance(type, true);
            }
            Guard(service.OnCreate);
            return service;
        }

        static IReadOnlyList<T> Take<T>(List<T> list)
        {
            lock (list)
            {
                var taken = list.ToList();
                list.Clear();
                return taken;
            }
        }
    }
}
