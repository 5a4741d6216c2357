/*
 * Hosts the Xamarin.Forms app in a single Android activity and runs background sync in a started
 * service. OnCreate lets only one live instance proceed, initializes the plugins and Forms, builds
 * the app asynchronously from launch options read from the intent, and subscribes to
 * MessagingCenter messages that start or stop the sync services and forward sync status to the
 * sync page. With the SingleInstance launch mode, later intents arrive in OnNewIntent, which
 * navigates to open issues, action items or an inspection. OnDestroy undoes the subscriptions and
 * tears down the service registrations only for the last live instance.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Support.V7.App;
using AndroidX.Core.App;
using Xamarin.Forms;
using System.ServiceModel;
using Android.Gms.Gcm;
using Android.Provider;

using BraraNor.Droid.Implementations.PushNotifications;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using BraraNor.Messaging;
using BraraNor.Services;
using BraraNor.ViewModel;
using System.Threading.Tasks;
using Plugin.Permissions;
using XLabs.Forms;
using BraraNor.Services.Abstraction;
using Java.Util.Concurrent.Atomic;
using Android.OS.Storage;
using Android.Graphics;
using BraraNor.Resources;
using Java.Lang;
using Java.Interop;
using ZXing.Mobile;
using System.Threading;
using AndroidX.Core.Content;
using Android;
using BraraNor.Droid.Implementations;
using SR = BraraNor.Resources.AppResources;
using Xamarin.Essentials;
using Rg.Plugins.Popup;
using Xamarin.Auth.Presenters;
using Android.Text;
using AndroidX.DrawerLayout.Widget;
using AndroidX.AppCompat.App;
using BraraNor.Logging;
using AndroidX.Core.View;

namespace BraraNor.Droid
{
    [Activity(TaskAffinity = "", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance,
     MainLauncher = true, Label = "BraraNor.Droid", Icon = "@drawable/icon",
      ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
      Theme = "@style/SNTheme",
     WindowSoftInputMode = SoftInput.AlwaysHidden| SoftInput.AdjustPan)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        static readonly string CHANNEL_ID = "GarnoTec";
        public static MainActivity Instance { get; private set; }
        public static AtomicInteger launchCount = new AtomicInteger(0);

        /// <summary>
        /// Export makes this method callable from the Java side under the given name. It
        /// unregisters first so the test QR scan service replaces the registered one.
        /// </summary>
        [Export("SwapQRScanService")]
        public void SwapQRScanService()
        {
            ServiceLocator.Current.Unregister<IQrScanService>();
            ServiceLocator.Current.Register<IQrScanService, Services.SpecFlowBackdoor.TestQRScanService>();
        }

        /// <summary>
        /// Exported to Java like SwapQRScanService; the Java string is converted to a .NET string
        /// before reaching the app.
        /// </summary>
        [Export("SetMockServiceData")]
        public void SetMockServiceData(Java.Lang.String value)
        {
            App.CurrentApp.SetMockServiceData(value.ToString());
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // Counts live activity instances. It is decremented in OnDestroy, so a second instance
            // created while one is alive finishes itself here and goes no further.
            if (MainActivity.launchCount.IncrementAndGet() > 1)
            {
                // base.OnCreate must still be called when finishing, because Android requires
                // every OnCreate override to call through to the base.
                Finish();
                base.OnCreate(savedInstanceState);
                return;
            }

            base.OnCreate(savedInstanceState);
            // These plugins take the activity and bundle before any Forms page that uses them is
            // shown.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);

            CreateLocalNotificationChannel();

            // A VM policy built with no detections enabled replaces whatever VM policy was active.
            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());

            // Each subscription uses this activity as subscriber, and OnDestroy removes the same
            // four by type and name.
            MessagingCenter.Subscribe<StartLongRunningTaskMessage>(this, "StartSync",
                (message) =>
                {
                    var intent = new Android.Content.Intent(this, typeof(BackgroundSyncService));
                    StartService(intent);
                });

            MessagingCenter.Subscribe<StartLongRunningTaskMessage>(this, "OpenIssuesSync",
              (message) =>
              {
                  var intent = new Android.Content.Intent(this, typeof(BackgroundOpenIssuesSyncService));
                  StartService(intent);
              });

            Xamarin.Auth.Presenters.XamarinAndroid.AuthenticationConfiguration.Init(this, savedInstanceState);

            // The status is applied only if the sync page view model already exists; it is set on
            // the main thread because the sender may be the service's thread-pool task.
            MessagingCenter.Subscribe<SyncStatusMessage>(this, "SyncStatusMessage",
                (message) =>
                {
                    SyncPageViewModel vm;
                    if (ViewModelLocator.Instance.HasViewModel<SyncPageViewModel>())
                    {
                        vm = ViewModelLocator.Instance.Get<SyncPageViewModel>();
                        if (vm != null)
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                vm.CurrentStatus = message.Status;
                            });
                        }
                    }
                });

            MessagingCenter.Subscribe<StopLongRunningTaskMessage>(this, "StopSync",
                (message) =>
                {
                    var intent = new Android.Content.Intent(this, typeof(BackgroundSyncService));
                    StopService(intent);
                });

            ToolbarResource = Resource.Layout.toolbar;

            InitXamForms(savedInstanceState);

            MR.Gestures.Android.Settings.LicenseKey = "";

            // Height is converted to density-independent units and width stays in raw pixels: 1080
            // by 1920 pixels at density 3 gives ScreenHeight 640 and ScreenWidth 1080.
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels;
            Instance = this;

            GarnoTecLaunchOptions launchOptions = new GarnoTecLaunchOptions();

            // A missing groupId reads as 0, which never selects QR mode.
            var groupId = Intent.GetIntExtra("groupId", 0);

            var extras = this.Intent?.Extras;
            // An action item ID wins over a group ID: extras holding actionItemID 42 and groupId 7
            // open in NEW_ACTION_ITEM_ASSIGNED mode with 42.
            if (extras != null && extras.ContainsKey("actionItemID"))
            {
                launchOptions.ActionItemID = extras.GetInt("actionItemID");
                launchOptions.Mode = GarnoTecLaunchOptionsMode.NEW_ACTION_ITEM_ASSIGNED;
            }
            else if (extras != null && groupId > 0)
            {
                launchOptions.QrCodeGroupId = groupId;
                launchOptions.Mode = GarnoTecLaunchOptionsMode.QR_CODE;
            }
            // Copies each Forms AutomationId to the native content description so tools that read
            // content descriptions can locate views.
            Xamarin.Forms.Forms.ViewInitialized += (object sender, ViewInitializedEventArgs e) =>
            {
                if (!string.IsNullOrWhiteSpace(e.View.AutomationId))
                {
                    e.NativeView.ContentDescription = e.View.AutomationId;
                }
            };


            // Because OnCreate is async void, it returns to Android here and LoadApplication runs
            // only after the app has been created.
            var app = await App.CreateAsync(launchOptions);
            app.GoToMainRootPage(launchOptions);
            LoadApplication(app);
        }

        public override void OnBackPressed()
        {
            // Open popups get the back press first; the callback runs the normal back handling
            // only when no popup handles it.
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        bool InitDone = false;

        private object initlocker = new object();
        /// <summary>
        /// Public and lock-guarded, so repeated calls run Forms.Init only once.
        /// </summary>
        public void InitXamForms(Bundle savedInstanceState)
        {
            lock (initlocker)
            {
                if (InitDone)
                    return;
                else
                {
                    Xamarin.Forms.Forms.Init(this, savedInstanceState);
                    InitDone = true;
                }
            }
        }

        void CreateLocalNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                //Channels are new in API 26
                return;
            }

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            string name = Resources.GetString(Resource.String.Title_LocalNotificationChannel);

            // Recreating an existing channel on later launches only updates its name and
            // description; the light and vibration settings stay as first created.
            var channel = new NotificationChannel(CHANNEL_ID, name, NotificationImportance.Default)
            {
                Description = GetString(Resource.String.Message_LocalNotificationChannel)
            };
            channel.EnableLights(true);
            channel.LightColor = Xamarin.Forms.Platform.Android.ColorExtensions.ToAndroid(Xamarin.Forms.Color.Green);
            channel.EnableVibration(true);
            // Android reads this as wait 0 ms, vibrate 1000 ms, pause 500 ms, vibrate 1000 ms.
            channel.SetVibrationPattern(new long[] { 0, 1000, 500, 1000 });
            notificationManager.CreateNotificationChannel(channel);
        }

        public void StartRegistrationIntentService()
        {
            var intent = new Android.Content.Intent(this, typeof(RegistrationIntentService));

            base.StartService(intent);
        }

        public void StopRegistrationIntentService()
        {
            var intent = new Android.Content.Intent(this, typeof(RegistrationIntentService));

            base.StopService(intent);
        }

        /// <summary>
        /// With SingleInstance, an intent aimed at the running activity arrives here instead of
        /// creating a new instance.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            GarnoTecLaunchOptions launchOptions = new GarnoTecLaunchOptions();

            var categoryID = intent.GetStringExtra("categoryID");
            // Only the "open-issues" category (the local notification after an open-issues sync)
            // opens the open issues page. Any other value is ignored.
            if (!string.IsNullOrEmpty(categoryID) && categoryID.Equals("open-issues"))
            {
                await App.CurrentApp.GoToOpenIssuesPage(categoryID);
            }

            var groupId = intent.GetIntExtra("groupId", 0);
            var extras = intent?.Extras;
            if (intent != null && intent.Extras != null)
            {
                if (extras != null && extras.ContainsKey("actionItemID"))
                {
                    int actionItemID = extras.GetInt("actionItemID");
                    // Unlike OnCreate, an ID of 0 or below is ignored here, so extras holding
                    // actionItemID 0 and groupId 7 navigate nowhere.
                    if (actionItemID > 0)
                    {
                        launchOptions.Mode = GarnoTecLaunchOptionsMode.NEW_ACTION_ITEM_ASSIGNED;
                        launchOptions.ActionItemID = actionItemID;

                        await App.CurrentApp.MenuChange("BraraNor.View.ActionItemsListPage", launchOptions);
                    }
                }
                else if (extras != null && groupId > 0)
                {
                    // Reached only when no actionItemID key is present; groupId 7 opens the
                    // inspection page for group 7.
                    await App.CurrentApp.GoToInspectionPage(groupId);
                }
            }
        }

        protected override async void OnPause()
        {
            base.OnPause();

            // Flushed on pause so buffered log entries are written before the process can be
            // killed; async void lets the pause finish without waiting.
            await BraraNor.Logging.Log.Instance.Flush();
        }

        protected override async void OnDestroy()
        {
            // Only the last live instance takes the services down, not a second one that finished itself.
            if (MainActivity.launchCount.Get() == 1)
                ServiceLocator.Current.UnregisterAll();
            // With two instances, the finished second one sees a count of 2, keeps the services,
            // and lowers the count to 1.
            MainActivity.launchCount.GetAndAdd(-1);

            try
            {
                // Exceptions from unsubscribing or base.OnDestroy are logged and flushed, not
                // rethrown.
                MessagingCenter.Unsubscribe<StartLongRunningTaskMessage>(this, "OpenIssuesSync");
                MessagingCenter.Unsubscribe<StartLongRunningTaskMessage>(this, "StartSync");
                MessagingCenter.Unsubscribe<StopLongRunningTaskMessage>(this, "StopSync");
                MessagingCenter.Unsubscribe<SyncStatusMessage>(this, "SyncStatusMessage");
                base.OnDestroy();
            }
            catch (System.Exception e)
            {
                await BraraNor.Logging.Log.Instance.LogException(e);
                await BraraNor.Logging.Log.Instance.Flush();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
            // Both permission libraries get the result so their pending permission requests can
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    /// <summary>
    /// A started service only: OnBind returns null, so clients cannot bind to it.
    /// </summary>
    [Service]
    public class BackgroundSyncService : Android.App.Service
    {
        public BackgroundSyncService() : base() { }

        /// <summary>
        /// One source serves every start command of this service instance; once cancelled, all
        /// running and later syncs see the cancellation.
        /// </summary>
        volatile CancellationTokenSource SyncCancelTokenSource = new CancellationTokenSource();

        public override Android.OS.IBinder OnBind(Android.Content.Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Android.Content.Intent intent, StartCommandFlags flags, int startId)
        {
            // Each StartService call runs another sync on the thread pool, blocking that pool
            // thread until the sync ends. If the token is already cancelled, the delegate never
            // runs.
            Task.Run(
                 () =>
                 {
                     try
                     {
                         ViewModelLocator.Instance.Get<SyncPageViewModel>().StartSyncing(SyncCancelTokenSource.Token).GetAwaiter().GetResult();
                     }
                     catch (OperationCanceledException)
                     { }
                     finally
                     {
                         // Runs whether the sync completed or threw, and posts CancelledMessage on
                         // the main thread only when cancellation was requested.
                         if (SyncCancelTokenSource.IsCancellationRequested)
                         {
                             CancelledMessage message = new CancelledMessage();
                             Device.BeginInvokeOnMainThread(new Action(() =>
                             {
                                 MessagingCenter.Send<CancelledMessage>(message, "CancelledMessage");
                             }));

                         }
                     }
                 },
                 SyncCancelTokenSource.Token
                 );

            // Sticky lets Android recreate the service after killing it, possibly with a null
            // intent, which this method does not read.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            if (SyncCancelTokenSource != null)
            {
                SyncCancelTokenSource.Token.ThrowIfCancellationRequested();
                // Cancelling signals the running sync task, through the token passed to
                // StartSyncing, to stop when the service is destroyed.
                SyncCancelTokenSource.Cancel();

            }
            base.OnDestroy();
        }
    }
}
