// Stands in for FormsAppCompatActivity of Xamarin.Forms.Platform.Android: the activity that hosts a Forms
// application, passes the activity's lifecycle on to it and gives it the back key.
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started;
        bool startSent;
        bool sleeping;

        protected FormsAppCompatActivity()
        {
        }

        /// <summary>
        /// The layout of the action bar (a Resource.Layout id).
        /// </summary>
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Shows the application in this activity; it starts once the activity has.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            if (started && !startSent)
            {
                startSent = true;
                application.SendStart();
            }
            Platform.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            started = true;
            if (application != null && !startSent)
            {
                startSent = true;
                application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping)
            {
                sleeping = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null && startSent)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Platform.Unload();
        }

        /// <summary>
        /// The application's pages get the back key first; when none takes it, the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Platform.HandleBackPressed())
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}
