/*
 * Backs the app's side menu. It builds one MenuItemViewModel per feature area, with a badge count
 * read from local data providers or from stored form files, and routes taps to navigation. The
 * constructor subscribes to DispatcherService events and then calls Initialize. Most handlers
 * re-run only the refresh for the affected item and then UpdateTotalSyncCount, while login and
 * sync events re-run Initialize in full. The JHA, PTT and incidents items exist only while zone
 * settings enable them and are set to null otherwise, so code that reads them must allow for null.
 * It also exposes logout and sync commands, the signed-in user's name and zone, a relative
 * last-sync text and a one-time check for a newer store version.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;

using Xamarin.Forms;
using Newtonsoft.Json;

using BraraNor.Logging;
using BraraNor.ViewModel.ListItems;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.DataProvider;
using BraraNor.Model.Authentication;
using BraraNor.Utility;

using BraraNor;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.Interfaces;
using BraraNor.Delegates;

namespace BraraNor.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the menu items. Their properties raise change notifications, so bound
        /// menu rows rebind when an item is created or set to null.
        /// </summary>
        private MenuItemViewModel inspectionsMenuItem;
        private MenuItemViewModel jhaMenuItem;
        private MenuItemViewModel pttMenuItem;
        private MenuItemViewModel issuesMenuItem;
        private MenuItemViewModel actionItemsMenuItem;
        private MenuItemViewModel incidentsMenuItem;
        private MenuItemViewModel supportMenuItem;
        
        private bool showUpgradeBanner;
        private string upgradeBannerText;
        
        /// <summary>
        /// Set before the first await in CheckForNewAppVersionAsync, so the store lookup runs at
        /// most once per instance, even when it throws or a second call arrives while the first is
        /// still waiting.
        /// </summary>
        private bool versionCheckedAlready;

        /// <summary>
        /// Event handlers are attached before Initialize builds the items. LogoutCommand and
        /// SyncCommand are assigned only after Initialize and registration with ViewModelLocator,
        /// so they are still null while those two run.
        /// </summary>
        public MainViewModel(INavigationDelegate navDelegate)
        {
            NavigationDelegate = navDelegate;
            DispatcherService.Instance.LoginEvent += OnLoginEvent;
            DispatcherService.Instance.IssueUploadCompleted += OnIssueUploadCompleted;
            DispatcherService.Instance.IssueDownloadCompleted += OnIssueDownloadCompleted;
            DispatcherService.Instance.IssueDownloadFailed += OnIssueDownloadFailed;
            DispatcherService.Instance.SyncEvent += OnSyncEvent;
            DispatcherService.Instance.InspectionListChangeEvent += OnInspectionListChangeEvent;
            DispatcherService.Instance.IssueModifiedEvent += OnIssueModifiedEvent;
            DispatcherService.Instance.IncidentListChangeEvent += OnIncidentListChangeEvent;
            DispatcherService.Instance.SsoFailedEvent += OnSsoFailed;
            DispatcherService.Instance.JhaCollectionChangedEvent += OnJhaCollectionChanged;
            DispatcherService.Instance.PttCollectionChangedEvent += OnPttCollectionChanged;
            Initialize();
            ViewModelLocator.Instance.Register(this);
            LogoutCommand = GetCommand(LogoutAsync);
            SyncCommand = GetCommand(SyncAsync);
        }
        public MenuItemViewModel InspectionsMenuItem
        {
            get { return inspectionsMenuItem; }
            set
            {
                inspectionsMenuItem = value;
                NotifyPropertyChanged("InspectionsMenuItem");
            }
        }
        
        public MenuItemViewModel JhaMenuItem
        {
            get { return jhaMenuItem; }
            set
            {
                jhaMenuItem = value;
                NotifyPropertyChanged("JhaMenuItem");
            }
        }

        public MenuItemViewModel PttMenuItem
        {
            get { return pttMenuItem; }
            set
            {
                pttMenuItem = value;
                NotifyPropertyChanged("PttMenuItem");
            }
        }

        public MenuItemViewModel IssuesMenuItem
        {
            get { return issuesMenuItem; }
            set
            {
                issuesMenuItem = value;
                NotifyPropertyChanged("IssuesMenuItem");
            }
        }

        public MenuItemViewModel ActionItemsMenuItem
        {
            get { return actionItemsMenuItem; }
            set
            {
                actionItemsMenuItem = value;
                NotifyPropertyChanged("ActionItemsMenuItem");
            }
        }

        public MenuItemViewModel IncidentsMenuItem
        {
            get { return incidentsMenuItem; }
            set
            {
                incidentsMenuItem = value;
                NotifyPropertyChanged("IncidentsMenuItem");
            }

        }

        public MenuItemViewModel SupportMenuItem
        {
            get 
            {                           
                // Built lazily on first read rather than in Initialize. The field is assigned
                // directly, so this first build raises no SupportMenuItem notification.
                return supportMenuItem ?? (supportMenuItem = BuildSupportMenuItem());
            }
			set
			{                          
                supportMenuItem = value;
                NotifyPropertyChanged("SupportMenuItem");
            }
        }

        /// <summary>
        /// Plain auto-properties. CheckForNewAppVersionAsync sets them and raises their
        /// notifications itself.
        /// </summary>
        public bool IsNewAppVersion { get; set; }

        public String NewAppVersion { get; set; }

        /// <summary>
        /// Each read builds a new Command and fetches the store URL from the platform IAppInfo at
        /// read time, not when the command runs.
        /// </summary>
        public ICommand GetNewAppCommand
        {
            get
            {
                var url = DependencyService.Get<IAppInfo>().getAppUrl();

                return new Command(() =>
                {
                    Device.OpenUri(new Uri(url));
                });
            }
        }
        
        /// <summary>
        /// Computed from LoginService on every read. Views see a new value only when Initialize
        /// raises the notification, which happens on construction, login and sync.
        /// </summary>
        public String UserName {
            get {
                var account = BraraNor.Services.LoginService.Instance.CurrentAccount;
                if(account == null)
                {
                    return "Welcome";
                }
                return account.ContactName;
            }
        }

        /// <summary>
        /// Same rule as UserName: with no signed-in account it returns the login prompt instead of
        /// a zone.
        /// </summary>
        public String ZoneName {
            get {
                var account = BraraNor.Services.LoginService.Instance.CurrentAccount;
                if(account == null)
                {
                    return "Please Tap to Login";
                }
                return account.ZoneName;
            }
        }

        /// <summary>
        /// Plain auto-properties. UpdateTotalSyncCount sets both and raises their notifications.
        /// </summary>
        public int TotalUnsyncedItem { get; set; }

        public bool ShowTotalUnsyncedItem { get; set; }

        public bool ShowUpgradeBanner
        {
            get
            {
                return showUpgradeBanner;
            }
            set
            {
                showUpgradeBanner = value;
                NotifyPropertyChanged("ShowUpgradeBanner");
            }
        }
        
        public string UpgradeBannerText
        {
            get
            {
                return upgradeBannerText;
            }
            set
            {
                upgradeBannerText = value;
                NotifyPropertyChanged("UpgradeBannerText");
            }
        }

        public ICommand LogoutCommand { get; set; }

        /// <summary>
        /// Shows only the largest nonzero unit among days, hours, minutes and seconds, with no
        /// rounding and always a plural word. A stored date 1 day 5 hours ago gives "Last sync 1
        /// days ago", and 2 hours 30 minutes ago gives "Last sync 2 hours ago". A null or
        /// unparsable setting gives the sync prompt.
        /// </summary>
        public String LastSyncStatus {
            get {
                var lastSync = SettingsService.Instance.LastSyncDate;
                DateTime lastSyncDate;
                if (lastSync != null && DateTime.TryParse(lastSync, out lastSyncDate))
                {
                    var timeInterval = DateTime.Now.Subtract(lastSyncDate);
                    return $"Last sync {(timeInterval.Days > 0 ? timeInterval.Days : timeInterval.Hours > 0 ? timeInterval.Hours : timeInterval.Minutes > 0 ? timeInterval.Minutes : timeInterval.Seconds)} " +
                        $"{(timeInterval.Days > 0 ? "days" : timeInterval.Hours > 0 ? "hours" : timeInterval.Minutes > 0 ? "minutes" : "seconds")} ago";
                }
                return "Please sync your device";
            }
        }

        public ICommand SyncCommand { get; set; }

        /// <summary>
        /// The text is computed on read, so bound views see the elapsed time grow only when this
        /// raises the notification.
        /// </summary>
        public void UpdateLastSyncStatus()
        {
            NotifyPropertyChanged("LastSyncStatus");
        }
        /// <summary>
        /// Menu items are refreshed before UpdateTotalSyncCount because the total reads their Count
        /// values. The name, zone and last-sync texts are then re-notified because they are
        /// computed on read. Push registration also runs on every call, so it repeats on each login
        /// and sync event.
        /// </summary>
        public void Initialize()
        {
            RefreshInspectionMenuItem();
            RefreshJhaMenuItem();
            RefreshPTTMenuItem();
            RefreshIssuesMenuItem();
            RefreshActionItemsMenuItem();
            RefreshIncidentsMenuItem();
            
            UpdateTotalSyncCount();
            NotifyPropertyChanged("UserName");
            NotifyPropertyChanged("ZoneName");
            NotifyPropertyChanged("LastSyncStatus");
            RemoteNotificationService.Instance.RegisterCurrentUserForPushNotifications();
        }

        /// <summary>
        /// Compares the installed version with the store version using AppVersionComparer. Only a
        /// negative result, where the installed version ranks lower, sets IsNewAppVersion and the
        /// banner text. A null store version leaves both unchanged, and an exception is only
        /// logged.
        /// </summary>
        public async Task CheckForNewAppVersionAsync()
        {
            if (!versionCheckedAlready)
            {
                versionCheckedAlready = true;
                try
                {
                    var storeVersion = await AppVersionService.Instance.GetLatestVersion();
                    if (storeVersion != null)
                    {
                        var versionComparer = new AppVersionComparer();
                        var currentVersion = DependencyService.Get<IAppInfo>().getAppVersion();
                        var comparisonResult = versionComparer.Compare(currentVersion, storeVersion);
                        if (comparisonResult < 0)
                        {
                            IsNewAppVersion = true;
                            NewAppVersion = $"New version {storeVersion} available!";
                            // Both properties are plain setters, so their change notifications are
                            // raised here, posted to the main thread where bound UI reads them.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                NotifyPropertyChanged("IsNewAppVersion");
                                NotifyPropertyChanged("NewAppVersion");
                            });
                        }
                    }
                }
                catch (Exception exception)
                {
                    await Log.Instance.Write("Error trying to compare app version: " + exception.Message);
                }
            }
        }
        
        /// <summary>
        /// Adds the inspections, issues and incidents badge counts to the number of changed action
        /// item assignees; the JHA, PTT and action item badges are not included. The issues badge
        /// counts modified issues only. For example, 2 inspections, 1 modified issue, a null
        /// incidents item (counted as 0) and 3 changed assignees give 6, so the badge is shown.
        /// </summary>
        public void UpdateTotalSyncCount()
        {

            int changedAssigneeCount = 0;
            // The provider is disposed as soon as its single count query returns.
            using (IActionItemAssigneeProvider assigneeDb = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                changedAssigneeCount = assigneeDb.SelectChangedCount();
            }
            var total = (InspectionsMenuItem == null ? 0 : InspectionsMenuItem.Count) +
                        (IssuesMenuItem == null ? 0 : IssuesMenuItem.Count) +
                        (IncidentsMenuItem == null ? 0 : IncidentsMenuItem.Count) +
                        changedAssigneeCount;
            ShowTotalUnsyncedItem = total > 0;
            TotalUnsyncedItem = total;
            NotifyPropertyChanged("TotalUnsyncedItem");
            NotifyPropertyChanged("ShowTotalUnsyncedItem");
        }

        /// <summary>
        /// Navigates to the support page first and then asks the app to pop the menu pages back to
        /// their root.
        /// </summary>
        public async Task ResetPages()
        {
            await SelectMenuItem(SupportMenuItem);
            await App.CurrentApp.PopMenuPagesToRoot();
        }

        /// <summary>
        /// When no account is signed in, a tap on an item that requires login does nothing and
        /// shows no alert.
        /// </summary>
        public async Task SelectMenuItem(MenuItemViewModel item)
        {
            if(LoginService.Instance.CurrentAccount != null || !item.RequiresLogin) {
                await NavigationDelegate.MenuChange(item.TargetType);       
            }   
        }

        /// <summary>
        /// Marks as selected the item whose TargetType equals the given page type and clears the
        /// others. The incidents item is null-checked because it is removed when the zone disables
        /// incidents.
        /// </summary>
        public void SetSelectedMenuButton(string targetType)
        {
            InspectionsMenuItem.Selected = InspectionsMenuItem.TargetType == targetType;
            IssuesMenuItem.Selected = IssuesMenuItem.TargetType == targetType;
            if(IncidentsMenuItem != null)
                IncidentsMenuItem.Selected = IncidentsMenuItem.TargetType == targetType;
            ActionItemsMenuItem.Selected = ActionItemsMenuItem.TargetType == targetType;
            SupportMenuItem.Selected = SupportMenuItem.TargetType == targetType;
        }

        /// <summary>
        /// Without a signed-in account, the user sees an alert and no sync starts.
        /// </summary>
        private async Task SyncAsync()
        {
            if(LoginService.Instance.CurrentAccount != null) {
                await App.CurrentApp.Sync();
            } else {
                await ShowAlert("You have to login to sync.");
            }
        }

        /// <summary>
        /// The first call creates the item. Later calls update Count and Title on the same
        /// instance, so existing bindings and its tap command are kept. The provider is disposed
        /// once counting is done.
        /// </summary>
        private void RefreshInspectionMenuItem()
        {   
            using(var db = ServiceLocator.Current.Get<IInspectionProvider>(true)) {
                if(InspectionsMenuItem == null)
                {
                    InspectionsMenuItem = new MenuItemViewModel("inspections.png", 
                                                            "BraraNor.View.InspectionsListPage",
                                                            LabelService.Instance.LabelInspectionsTab(),
                                                            db.Count(),
                                                            0,
                                                            GetCommand(async ()  =>  {
                                                                // The lambda reads the property at tap time, so it
                                                                // always acts on the current item.
                                                                await UserTappedMenuItem(InspectionsMenuItem);
                                                            }),
                                                            true);
                } else {
                    InspectionsMenuItem.Count = db.Count();
                    InspectionsMenuItem.Title = LabelService.Instance.GetLabel("Gen.Tab.Inspections");
                }
            }
        }

        /// <summary>
        /// The badge counts stored files under the "jhaform" name. When the zone disables JHA the
        /// item is set to null, and re-enabling it later builds a fresh item.
        /// </summary>
        private void RefreshJhaMenuItem()
        {   
            if(ZoneSettings.Instance.IsJhaEnabled)
            {
                 var storageService = ServiceLocator.Current.Get<IStorageService>(false);
                 var jhaCount = storageService.GetFileCount("jhaform");

                if(JhaMenuItem == null)
                {
                    JhaMenuItem = new MenuItemViewModel("inspections.png", 
                                                            "BraraNor.View.JhaHomePage",
                                                            LabelService.Instance.GetLabel("Menu.JSA"),
                                                            jhaCount,
                                                            0,
                                                            GetCommand(async ()  =>  {
                                                                await UserTappedMenuItem(JhaMenuItem);
                                                            }),
                                                            true);
                } else {
                    JhaMenuItem.Count = jhaCount;
                    JhaMenuItem.Title = LabelService.Instance.GetLabel("Menu.JSA");
                }
            }
            else
            {
                JhaMenuItem = null;
            }
        }

        /// <summary>
        /// Same pattern as the JHA item, counting stored "pttform" files, and the item is cleared
        /// when PTT is disabled.
        /// </summary>
        private void RefreshPTTMenuItem()
        {
            if(ZoneSettings.Instance.IsPttEnabled)
            {

                var storageService = ServiceLocator.Current.Get<IStorageService>(false);
                var pttCount = storageService.GetFileCount("pttform");


                if(PttMenuItem == null)
                {
                    PttMenuItem = new MenuItemViewModel("inspections.png", 
                                                            "BraraNor.View.PttHomePage",
                                                            LabelService.Instance.LabelPTT(),
                                                            pttCount,
                                                            0,
                                                            GetCommand(async ()  =>  {
                                                                await UserTappedMenuItem(PttMenuItem);
                                                            }),
                                                            true);
                } else {
                    PttMenuItem.Count = pttCount;
                    PttMenuItem.Title = LabelService.Instance.LabelPTT();
                }
            }
            else 
            {
                PttMenuItem = null;
            }
        }

        /// <summary>
        /// The provider is cast to the concrete ActionItemProvider because BuildActionItemsMenuItem
        /// takes that type. The cast throws if the locator returns another implementation.
        /// </summary>
        private void RefreshActionItemsMenuItem()
        {   
            using(ActionItemProvider db = (ActionItemProvider)ServiceLocator.Current.Get<IActionItemProvider>(true)) {
                if(ActionItemsMenuItem == null)
                {
                    ActionItemsMenuItem = BuildActionItemsMenuItem(db);
                } else {
                    ActionItemsMenuItem.Count = db.Count();
                    ActionItemsMenuItem.Title = LabelService.Instance.GetLabel("ActionItem.menuTitle");
                }
            }
        }

        /// <summary>
        /// Count holds the number of modified issues, which also feeds the unsynced total.
        /// SecondCount holds the number of all stored issues.
        /// </summary>
        private void RefreshIssuesMenuItem()
        {
            using(var db = ServiceLocator.Current.Get<IIssueProvider>(true)) {
                if(IssuesMenuItem == null)
                {
                    IssuesMenuItem = new MenuItemViewModel("warning_white.png",
                                                                "BraraNor.View.OpenIssuesListPage",
                                                                LabelService.Instance.LabelIssues(),
                                                                db.SelectModifiedIssueCount(), 
                                                                db.Count(),
                                                                GetCommand(async ()  =>  {
                                                                await UserTappedMenuItem(IssuesMenuItem);
                                                            }),
                                                            true);
                } else {
                    IssuesMenuItem.Count = db.SelectModifiedIssueCount();
                    IssuesMenuItem.SecondCount = db.Count();
                    IssuesMenuItem.Title = LabelService.Instance.GetLabel("Frm.OpenIssues");
                }
            }
        }

        /// <summary>
        /// Builds, updates or clears the incidents item according to the zone's incident setting,
        /// like the JHA item.
        /// </summary>
        private void RefreshIncidentsMenuItem()
        {
            if(ZoneSettings.Instance.IsIncidentEnabled)
            {
                using(var db = ServiceLocator.Current.Get<IIncidentProvider>(true)) {
                    if(IncidentsMenuItem == null)
                    {
                        IncidentsMenuItem = BuildIncidentMenuItem(db);

                    } else {
                        IncidentsMenuItem.Count = db.Count();
                        IncidentsMenuItem.Title = LabelService.Instance.GetLabel("Vocab.Incident.PL.UC");

                    }
                }
            } else {
                IncidentsMenuItem = null;
            }
        }

        /// <summary>
        /// Called only when no action items item exists yet, so its badge starts at the provider's
        /// current count.
        /// </summary>
        private MenuItemViewModel BuildActionItemsMenuItem(ActionItemProvider db)
        {
            return new MenuItemViewModel("action_items.png",
                                "BraraNor.View.ActionItemsListPage",
                                LabelService.Instance.GetLabel("ActionItem.menuTitle"), 
                                db.Count(),
                                0,
                                GetCommand(async ()  =>  {
                                    await UserTappedMenuItem(ActionItemsMenuItem);
                                }), 
                                true );
        }

        /// <summary>
        /// Its counts are fixed at zero. Unlike the other items, it is built on first read of
        /// SupportMenuItem, not during Initialize.
        /// </summary>
        private MenuItemViewModel BuildSupportMenuItem()
        {
            return new MenuItemViewModel("support.png", 
                                "BraraNor.View.SupportPage",
                                LabelService.Instance.LabelSupport(), 0, 0, GetCommand(async ()  =>  {
                                    await UserTappedMenuItem(SupportMenuItem);
                                }), false);
        }

        private MenuItemViewModel BuildIncidentMenuItem(IIncidentProvider db)
        {
                return new MenuItemViewModel("first_aid_white.png",
                    "BraraNor.View.IncidentsPage",
                    LabelService.Instance.LabelIncident(true), db.Count(), 0,
                                            GetCommand(async ()  =>  {
                                                await UserTappedMenuItem(IncidentsMenuItem);
                                            }),
                                            true);

        }

        /// <summary>
        /// async void because it is an event handler. It shows the reason carried by the event.
        /// </summary>
        private async void OnSsoFailed(object sender, SsoFailedEventArgs e)
        {
            await ShowAlert(e.Reason);
        }

        /// <summary>
        /// Each handler from here on refreshes only its own item and then recomputes the unsynced
        /// total.
        /// </summary>
        private void OnIssueUploadCompleted(object sender, EventArgs e)
        {
            RefreshIssuesMenuItem();
            UpdateTotalSyncCount();
        }
        /// <summary>
        /// Posts a local notification only when the "NotificationIssueSyncCompleted" setting is
        /// true, and that setting defaults to false. A failure to post is logged and not rethrown,
        /// so the badge refresh already done stands.
        /// </summary>
        private void OnIssueDownloadCompleted(object sender, EventArgs e)
        {
            RefreshIssuesMenuItem();
            UpdateTotalSyncCount();

            if (ServiceLocator.Current.Get<ISettingsService>(false).GetBoolValue("NotificationIssueSyncCompleted", false))
            {
                try
                {
                    DependencyService.Get<ILocalNotifications>().SendLocalNotification(LabelCodes.OpenIssuesSyncLocalNotificationSuccessTitle,
                        string.Empty, LabelCodes.OpenIssuesSyncLocalNotificationSuccessMessage, 1, "open-issues", false);
                }
                catch (Exception ex)
                {
                    Log.Instance.LogException(ex);
                }
            }
        }
        /// <summary>
        /// Refreshes the badges like the success handler, and notifies only when the
        /// "NotificationIssueSyncFailed" setting is true.
        /// </summary>
        private void OnIssueDownloadFailed(object sender, EventArgs e)
        {
            RefreshIssuesMenuItem();
            UpdateTotalSyncCount();

            if (ServiceLocator.Current.Get<ISettingsService>(false).GetBoolValue("NotificationIssueSyncFailed", false))
            {
                try
                {
                    DependencyService.Get<ILocalNotifications>().SendLocalNotification(LabelCodes.OpenIssuesSyncLocalNotificationFailTitle,
                        string.Empty, string.Empty, 1, "open-issues", false);
                }
                catch (Exception ex)
                {
                    Log.Instance.LogException(ex);
                }
            }
        }

        /// <summary>
        /// The analytics event is recorded before navigation, so a tap refused for lack of login is
        /// still recorded.
        /// </summary>
        private async Task UserTappedMenuItem(MenuItemViewModel menuitem)
        {
            await RecordAnalyticsEvent("Menu Item Selected", new Dictionary<string, string> { {"Menu Item", menuitem.TargetType } }, true);
            await SelectMenuItem(menuitem);
        }

        /// <summary>
        /// With an account signed in, logout runs only after the user confirms, and then the login
        /// page is pushed modally. Cancelling leaves the session as it was. With no account, the
        /// login page is pushed directly.
        /// </summary>
        private async Task LogoutAsync()
        {
            if(LoginService.Instance.CurrentAccount != null) {
                // display confirm alert message
                if(await NavigationDelegate.ShowAlert("Logout", "Are you sure want to log out? All data associated with your user will be erased from this device. This cannot be undone.", "Yes-Logout", "No-Cancel"))
                {
                    await LoginService.Instance.LogOutAsync();
                    await NavigationDelegate.PushModalAsync("BraraNor.View.LoginPage", null, true, true);
                }  
            } else {
                await NavigationDelegate.PushModalAsync("BraraNor.View.LoginPage", null, true, true);
            }

        }

        /// <summary>
        /// A sync can change every count and the last sync date, so the whole menu is refreshed
        /// rather than one item.
        /// </summary>
        private void OnSyncEvent(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Rebuilds the items and re-notifies the name and zone texts, which now read the new
        /// account.
        /// </summary>
        private void OnLoginEvent(object sender, EventArgs e)
        {           
            Initialize();
        }
        private void OnInspectionListChangeEvent(object sender, EventArgs e)
        {
            RefreshInspectionMenuItem();
            UpdateTotalSyncCount();
        }

        private void OnIssueModifiedEvent(object sender, EventArgs e)
        {
            RefreshIssuesMenuItem();
            UpdateTotalSyncCount();
        }

        private void OnIncidentListChangeEvent(object sender, EventArgs e)
        {
            RefreshIncidentsMenuItem();
            UpdateTotalSyncCount();
        }

        private void OnJhaCollectionChanged(object sender, EventArgs e)
        {
            RefreshJhaMenuItem();
            UpdateTotalSyncCount();
        }

        private void OnPttCollectionChanged(object sender, EventArgs e)
        {
            RefreshPTTMenuItem();
            UpdateTotalSyncCount();
        }
    }
}
