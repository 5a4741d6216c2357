// Stands in for the components of Android.App in Mono.Android: Activity, Application, Service, IntentService and
// the manifest attributes. Their lifecycle is driven by ActivityThread, the stand-in's activity manager.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool NoHistory { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string TaskAffinity { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
    }

    /// <summary>
    /// The process's application object; Context is the one the device created.
    /// </summary>
    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        protected internal Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context { get; internal set; }

        /// <summary>
        /// Device hook: the installed package's folder, holding Resources/ and Properties/AndroidManifest.xml.
        /// </summary>
        public static string PackageDirectory { get; set; }

        /// <summary>
        /// The app's private folder: Environment.SpecialFolder.Personal, made when missing (on Linux .NET gives
        /// HOME/Documents for it, and an empty path while that folder does not exist).
        /// </summary>
        internal static string PrivateFolder => System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks)
            {
                callbacks.Add(callback);
            }
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks)
            {
                callbacks.Remove(callback);
            }
        }

        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            if (Context is Application app)
            {
                IActivityLifecycleCallbacks[] all;
                lock (app.callbacks)
                {
                    all = app.callbacks.ToArray();
                }
                foreach (var callback in all)
                {
                    call(callback);
                }
            }
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    /// <summary>
    /// A screen of the app. Its lifecycle methods are called by ActivityThread; the base ones tell the
    /// application's lifecycle callbacks.
    /// </summary>
    public class Activity : ContextWrapper
    {
        ScreenOrientation requestedOrientation = ScreenOrientation.Unspecified;

        public virtual Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        internal bool Resumed;
        public virtual Views.Window Window { get; } = new Views.Window();

        /// <summary>
        /// A fixed orientation turns the screen to it and keeps it there; Unspecified lets the device turn.
        /// </summary>
        public virtual ScreenOrientation RequestedOrientation
        {
            get => requestedOrientation;
            set
            {
                requestedOrientation = value;
                ActivityThread.TurnTo(value);
            }
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected internal virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));
        protected internal virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));
        protected internal virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));
        protected internal virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));
        protected internal virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));

        protected internal virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// By default the back key closes the activity.
        /// </summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            ActivityThread.Finish(this);
        }
    }

    public enum StartCommandFlags
    {
        None = 0,
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2,
    }

    /// <summary>
    /// Background work of the app; one instance per class runs until it is stopped.
    /// </summary>
    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy()
        {
        }

        public void StopSelf() => ActivityThread.StopService(new Intent(this, GetType()));
    }

    /// <summary>
    /// Handles its start requests one after another on a worker thread and stops itself when none are left.
    /// </summary>
    public abstract class IntentService : Service
    {
        readonly object worker = new object();
        int pending;

        protected IntentService(string name)
        {
        }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Interlocked.Increment(ref pending);
            Task.Run(() =>
            {
                lock (worker)
                {
                    try
                    {
                        ActivityThread.Guard(() => OnHandleIntent(intent));
                    }
                    finally
                    {
                        if (Interlocked.Decrement(ref pending) == 0)
                        {
                            StopSelf();
                        }
                    }
                }
            });
            return StartCommandResult.NotSticky;
        }

        protected internal abstract void OnHandleIntent(Intent intent);
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
