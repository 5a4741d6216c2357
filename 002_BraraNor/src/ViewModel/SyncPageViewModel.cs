/*
 * Drives the sync screen: it builds a priority-ordered list of sync steps, shows counts of pending
 * local data, and runs the steps one after another on a background task. Init fills the list and
 * counts. Continue (or QuickSync, which first trims the list) only flags the page as syncing and
 * sends a "StartSync" message. StartSyncing does the actual run, updating CurrentStep against
 * TotalSteps for the progress bar and handling auth failures by refreshing the session once or
 * asking the user to sign in again. FinishSync then records the outcome and closes the page.
 * Shared state across these methods is CurrentCts, IsSyncing, SyncFailed, the two reauthentication
 * flags and WarningMessageList.
 */
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Interfaces;
using BraraNor.Logging;
using BraraNor.Messaging;
using BraraNor.Model;
using BraraNor.Model.Authentication;
using BraraNor.ServiceModel;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Services.Exceptions;
using BraraNor.Strings.enUS;
using BraraNor.Utility;
using BraraNor.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SyncPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by FinishSync, to refresh the last-sync display after a sync that was not
        /// canceled.
        /// </summary>
        readonly MainViewModel mainViewModel;
        /// <summary>
        /// Set when an auth failure happens with no access token and the reauthentication popup is
        /// shown. While it is true, FinishSync keeps the sync page open and skips the warnings
        /// alert. ReauthenticateCallback clears it after a successful sign-in.
        /// </summary>
        private bool IsReauthenticate;
        /// <summary>
        /// Set when refreshing the OAuth session fails. FinishSync clears it and starts a new OAuth
        /// sign-in, but only after it has popped the sync page.
        /// </summary>
        private bool OAuthReauthenticateRequired = false;
        bool _NoInternetWarningVisible = false;

        public SyncPageViewModel( MainViewModel mainViewModel )
        {
            this.mainViewModel = mainViewModel;
            Init();
        }

        /// <summary>
        /// Seconds, passed to TimeSpan.FromSeconds in StartSyncing's one-shot timer.
        /// </summary>
        readonly int SLOW_RUNNING_DELAY = 60;
        /// <summary>
        /// Fallback used when the localized continue label is null.
        /// </summary>
        private readonly string DefaultSyncButtonText = "CONTINUE";
        private readonly string QSyncButtonText = "QUICK SYNC";

        /// <summary>
        /// Replaced by Init and Continue while the download methods read its Token from the
        /// background sync task. Each replacement cancels the old source first, so work still
        /// holding the old token is told to stop.
        /// </summary>
        private volatile CancellationTokenSource CurrentCts = new CancellationTokenSource();
        /// <summary>
        /// Filled by UploadInspections when an inspection report fails with a SyncException.
        /// FlushWarnings shows the list and clears it.
        /// </summary>
        private readonly List<String> WarningMessageList = new List<String>();


        /// <summary>
        /// Called by the constructor. It cancels any sync still tied to the previous token and
        /// rebuilds the sync item list. It then re-reads the pending counts that
        /// GetPendingItemsText turns into the summary shown before a sync starts.
        /// </summary>
        public void Init()
        {
            try
            {
                // Cancel can throw, for example on a disposed source or when a registered callback
                // fails. Logging here keeps Init going so a fresh source is still created.
                CurrentCts.Cancel();
            }
            catch (Exception ex)
            {
                Log.Instance.LogException(ex);
            }

            CurrentCts =  new CancellationTokenSource();
            InitSyncItems();

            SlowRunningMessage = string.Empty;

            // Each provider is disposed straight after its count is read. These counts feed only
            // the pending-items summary, not TotalSteps.
            using (var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                InspectionsCount = inspectionDb.SelectCountUnreconciledInspections();
            }

            using (var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true))
            {
                IssuesCount = issueDb.SelectModifiedIssueCount();
            }

            using (var Db = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                IncidentsCount = Db.Count();
            }

            using (var Db = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                ActionItemsCount = Db.SelectChangedCount();
            }

            JhaCount = ServiceLocator.Current.Get<IStorageService>(false).GetFileCount("jhaform");
            PttCount = ServiceLocator.Current.Get<IStorageService>(false).GetFileCount("pttform");

            PendingItemsText = GetPendingItemsText();
            // With nothing pending the summary is empty and the options stay hidden.
            ShowOptions = !String.IsNullOrEmpty(PendingItemsText);

            // Registers this instance with ViewModelLocator so it can be resolved there.
            ViewModelLocator.Instance.Register<SyncPageViewModel>(this);
            // Cleared on every Init. StartSyncing sets it to true before each item, and only a
            // successful FinishSync clears it again.
            SettingsService.Instance.LastSyncFailed = false;
        }

        public string PendingItemsText { get; private set; }

        public bool NoInternetWarningVisible
        {
            get
            {
                return _NoInternetWarningVisible;
            }
            set
            {
                _NoInternetWarningVisible = value;
                NotifyPropertyChanged(nameof(NoInternetWarningVisible));
            }
        }

        List<SyncItemViewModel> _SyncItems;
        public List<SyncItemViewModel> SyncItems
        {
            get
            {
                // Created lazily, so readers such as SyncListHeight and StartSyncing never see
                // null.
                return _SyncItems ?? ( _SyncItems = new List<SyncItemViewModel>() );
            }
            set
            {
                _SyncItems = value;
                NotifyPropertyChanged( nameof( SyncItems ) );
                NotifyPropertyChanged( nameof( SyncListHeight ) );
            }
        }

        public double SyncListHeight
        {
            get
            {
                // Each row is given 45 units; for example, 8 items give a list height of 360.
                return SyncItems.Count() * 45;
            }
        }

        #region Progress Loader

        /// <summary>
        /// Set once per run in StartSyncing, as the sum of all per-item and per-record step counts
        /// plus one.
        /// </summary>
        private int TotalSteps;
        int _CurrentStep;

        public double Progress
        {
            get
            {
                // Guards against dividing by zero, which would give NaN before StartSyncing has
                // set a total.
                if( TotalSteps == 0 )
                    return 0.0;
                else
                    return (double)CurrentStep / TotalSteps;
            }
        }
        /// <summary>
        /// The setter raises Progress rather than CurrentStep. Every write in this class goes
        /// through the main thread, either through BeginInvokeOnMainThread or inside FinishSync's
        /// main-thread lambda.
        /// </summary>
        int CurrentStep
        {
            get { return _CurrentStep; }
            set
            {
                _CurrentStep = value;
                NotifyPropertyChanged( nameof( Progress ) );
            }
        }

        #endregion

        private bool _ShowOptions = false;
        public bool ShowOptions
        {
            get
            {
                return _ShowOptions;
            }
            set
            {
                _ShowOptions = value;
                NotifyPropertyChanged( nameof( ShowOptions ) );
            }
        }

        private bool _IsSyncing = false;
        public bool IsSyncing
        {
            get
            {
                return _IsSyncing;
            }
            set
            {
                _IsSyncing = value;
                NotifyPropertyChanged( nameof( IsSyncing ) );
            }
        }

        private bool _SyncFailed = false;
        public bool SyncFailed
        {
            get
            {
                return _SyncFailed;
            }
            set
            {
                _SyncFailed = value;
                NotifyPropertyChanged( nameof( SyncFailed ) );
            }
        }

        public string HeaderText
        {
            get { return LabelService.Instance.GetLabel( "SyncingDevicePleaseWait" ); }
        }

        public string ItemListHeaderText
        {
            get { return LabelService.Instance.GetLabel( "SyncItemListHeaderText" ); }
        }


        public int JhaCount { get; private set; }
        public int PttCount { get; private set; }
        public int InspectionsCount { get; set; }
        public int IssuesCount { get; set; }
        public int IncidentsCount { get; set; }
        public int ActionItemsCount { get; set; }

        public string InspectionsLabel
        {
            get
            {
                return LabelService.Instance.LabelInspectionsTab();
            }
        }

        public string IssuesLabel
        {
            get
            {
                return LabelService.Instance.GetLabel( "Frm.OpenIssues" );
            }
        }

        public string IncidentsLabel
        {
            get
            {
                return LabelService.Instance.LabelIncident();
            }
        }

        public string ActionItemsLabel
        {
            get
            {
                return LabelService.Instance.GetLabel( "ActionItem.menuTitle" );
            }
        }

        public string FullSyncButtonText
        {
            get
            {
                // LableSyncContinue is called twice: once to test for null and once to upper-case
                // the text.
                if ( LabelService.Instance.LableSyncContinue() != null )
                    return LabelService.Instance.LableSyncContinue().ToUpper();
                return DefaultSyncButtonText;
            }
        }

        public string ContinueButtonText
        {
            get
            {
                return LabelService.Instance.LabelContinue().ToUpper();
            }
        }

        public string QuickSyncButtonText
        {
            get
            {
                if ( LabelService.Instance.LabelQuickSync() != null )
                    return LabelService.Instance.LabelQuickSync().ToUpper();
                return QSyncButtonText;
            }
        }

        public bool IsQuickSyncEnabled
        {
            get
            {
                return ZoneSettings.Instance.IsQuickSyncEnabled;
            }
        }
        public bool IsContinueEnabled
        {
            get
            {
                // Exactly one of the continue and quick sync options is enabled, depending on the
                // zone's quick sync setting.
                return !IsQuickSyncEnabled;
            }
        }

        private string _CurrentStatus;
        public string CurrentStatus
        {
            get
            {
                return _CurrentStatus;
            }
            set
            {
                _CurrentStatus = value;
                NotifyPropertyChanged( nameof( CurrentStatus ) );
            }
        }

        public string CancelButtonText
        {
            get
            {
                    return LabelService.Instance.LabelCancel();
            }
        }

        private ICommand _ContinueCommand;
        public ICommand ContinueCommand
        {
            get
            {
                return _ContinueCommand ?? ( _ContinueCommand = GetCommand( Continue ) );
            }
        }

        private ICommand _QuickSyncCommand;
        public ICommand QuickSyncCommand
        {
            get
            {
                return _QuickSyncCommand ?? ( _QuickSyncCommand = GetCommand( QuickSync ) );
            }
        }

        private ICommand _RetryCommand;
        public ICommand RetryCommand
        {
            get
            {
                // Retry reuses Continue, which resets SyncFailed and ShowOptions before starting
                // again.
                return _RetryCommand ?? ( _RetryCommand = GetCommand( Continue ) );
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Unlike the other commands this one is not cached, so each read builds a new
                // command.
                return GetCommand( Cancel );
            }
        }

        /// <summary>
        /// Clears the failed state before closing the modal sync page.
        /// </summary>
        public async Task Cancel()
        {
            if ( SyncFailed )
            {
                SyncFailed = false;
            }

            await NavigationDelegate.PopModalAsync (true);
        }

        public async Task QuickSync()
        {
            // Priorities 0 to 5 are the upload items added in InitSyncItems, so quick sync keeps
            // only the uploads and drops the downloads, which are priorities 6 to 11.
            SyncItems = SyncItems.Where( x => x.Priority < 6 ).ToList();
            NotifyPropertyChanged( "SyncItems" );
            NotifyPropertyChanged( "SyncListHeight" );
            await Continue();
        }
        readonly object ContinueLock = new object();
        /// <summary>
        /// Does not run the sync itself. It flags the page as syncing and sends "StartSync",
        /// leaving StartSyncing to whoever handles that message.
        /// </summary>
        public async Task Continue()
        {
            // The lock makes the IsSyncing check and set atomic, so a second caller (for example
            // Retry after Continue) is logged and ignored instead of starting a parallel sync.
            lock( ContinueLock )
            {
                if( !IsSyncing )
                {
                    // Cancels anything still using the old token before a fresh source is handed
                    // to the new run.
                    CurrentCts.Cancel();
                    CurrentCts = new CancellationTokenSource();
                    SyncFailed = false;
                    ShowOptions = false;
                    IsSyncing = true;
                    MessagingCenter.Send( new StartLongRunningTaskMessage(), "StartSync");
                }
                else
                {
                    Log.Instance.Write("A sync was attempting while another sync was already in progress. Ignoring.");
                }

            }                
        }



        /// <summary>
        /// Returns at once: the watch loop runs as an unawaited background task. If the token is
        /// already canceled when Task.Run is called, the loop never starts.
        /// </summary>
        public async Task PollingProcess( CancellationToken cancelToken )
        {
            _ = Task.Run( async () =>
            {
                var conn = DependencyService.Get<IConnectivity>();
                var tick = 0;

                // 40 * 30 = 1200 one-second ticks, so the watch lasts about 20 minutes unless the
                // token is canceled first.
                while( tick < 40 * 30 && !cancelToken.IsCancellationRequested )
                {
                    tick++;
                    await Task.Delay( 1000 );
                    var connected = conn.IsInternetAvailable();

                    // Only a change of state is acted on, so the log gets one entry per loss or
                    // recovery rather than one per second. The flag itself is changed on the main
                    // thread.
                    if( connected && NoInternetWarningVisible )
                    {
                        await Log.Instance.Write( $"Internet connection recovered - {conn.InternetConnectionType.ToString()}" );
                       Device.BeginInvokeOnMainThread( 
                            () =>
                            {
                                NoInternetWarningVisible = false;
                            } );
                    }
                    else if ( !connected && !NoInternetWarningVisible )
                    {
                        await Log.Instance.Write( $"Internet connection lost" );
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                NoInternetWarningVisible = true;
                            } );
                    }
                }
               
                // Whether the loop timed out or was canceled, the warning is hidden once watching
                // stops.
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        NoInternetWarningVisible = false;
                    } );

            }, cancelToken );

        }

        /// <summary>
        /// Runs the sync items in priority order on a background task, then always chains
        /// FinishSync. The background task is tied to CurrentCts.Token, and its canceled state is
        /// passed to FinishSync.
        /// </summary>
        public async Task StartSyncing( CancellationToken cancelToken )
        {
            // One-shot timer: returning false stops it after the first fire. It shows the slow
            // message only if a sync is still running after SLOW_RUNNING_DELAY seconds.
            Device.StartTimer( TimeSpan.FromSeconds(SLOW_RUNNING_DELAY), () =>
            {
                if( IsSyncing )
                    SlowRunningMessage = "Please wait, still syncing...";

                return false;
            } );

            App.CurrentApp.SuppressSyncReminder = false;

            // On Android, an account with no registration key logs in again with a new sync id
            // stored in settings. A failure here is only logged, and the sync goes on.
            if (Device.RuntimePlatform == Device.Android)
            {
                var account = LoginService.Instance.CurrentAccount;
                if (string.IsNullOrWhiteSpace(account.RegistrationKey))
                {
                    try
                    {
                        var syncId = Guid.NewGuid().ToString();
                        SettingsService.Instance.SyncId = syncId;
                        var request = new RegistrationRequest(account.Username, account.Password, null, account.ZoneUrl, syncId );
                        await LoginService.Instance.LoginAsync(request);
                    }
                    catch (Exception ex)
                    {
                        Log.Instance.Write("Error get Token for the User " + ex?.ToString());
                    }
                }
            }

            // The IsSyncing check covers runs that did not come through Continue, which would
            // otherwise leave the page showing its options during a sync.
            await Task.Run( async () =>
            {
                if( !IsSyncing )
                {
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        ShowOptions = false;
                        IsSyncing = true;
                    } );

                }

                Device.BeginInvokeOnMainThread( () =>
                {
                    SyncFailed = false;
                    ErrorMessage = null;
                } );

                // These counts add progress steps for the records the upload items handle one at a
                // time, on top of one step per sync item.
                var storageService = ServiceLocator.Current.Get<IStorageService>(false);
                int jhaCount = storageService.GetFileCount("jhaform");

                int localInspectionCount;
                using( var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true) )
                {
                    localInspectionCount = inspectionDb.Count();
                }

                int localObservationCount;
                using( var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true) )
                {
                    localObservationCount = observationDb.Count();
                }

                int localIncidentCount;
                using( var incidentDb = ServiceLocator.Current.Get<IIncidentProvider>(true) )
                {
                    localIncidentCount = incidentDb.Count();
                }
              
                int modifiedIssueCount;
                using( var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true) )
                {
                    modifiedIssueCount = issueDb.SelectModifiedIssueCount();
                }

                // One step per item, per JHA file, per inspection, observation, incident and
                // modified issue, plus one that FinishSync takes. For example, 8 items with 2
                // inspections and 5 observations give 8+2+5+1 = 16 steps.
                TotalSteps = SyncItems.Count() + jhaCount + localInspectionCount + localObservationCount + localIncidentCount + modifiedIssueCount + 1;

                Device.BeginInvokeOnMainThread( () =>
                {
                    CurrentStep = 0;
                } );

                // The array is a snapshot, so the run order is fixed by Priority even though
                // SyncItems was built in priority order already.
                var syncItems = SyncItems.OrderBy( item => item.Priority ).ToArray();

                foreach( var syncItem in syncItems )
                {
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        syncItem.Status = SyncItemStatus.None;
                    } );
                }

                // The item last run again after a session refresh; it is not refreshed a second time.
                var refreshedItem = -1;
                for( int i = 0; i < syncItems.Count(); i++ )
                {
                    // Marked failed before each item, so if the run stops partway the flag stays
                    // true until a successful FinishSync or the next Init clears it.
                    SettingsService.Instance.LastSyncFailed = true;

                    try
                    {
                        Device.BeginInvokeOnMainThread( () =>
                        {
                            CurrentStep++;
                        } );
                        await syncItems[i].Run();
                    }
                    catch ( Exception ex )
                    {
                        // Sent on every failure, including an auth failure that is retried after a
                        // session refresh.
                        MessagingCenter.Send(new StopLongRunningTaskMessage(), "StopSync");
                        await Log.Instance.Write( ex.Message );

                        // Auth failures take one of three paths. With an access token and no
                        // refresh yet for this item, the session is refreshed and the item
                        // retried. If the refresh fails or is refused again, the run stops and
                        // FinishSync starts OAuth sign-in. With no access token, the
                        // reauthentication popup is shown.
                        if ( ex is WebServiceAuthException )
                        {
                            var account = LoginService.Instance.CurrentAccount;
                            if (!string.IsNullOrEmpty(account.AccessToken))
                            {
                                // The check against refreshedItem short-circuits, so
                                // RefreshSession is not called a second time for the same item.
                                var oauthRefreshed = refreshedItem != i && await SsoService.Instance.RefreshSession(account);
                                if (oauthRefreshed)
                                {
                                    // Stepping i back before continue makes the loop rerun the
                                    // same sync item with the refreshed session rather than skip
                                    // it. It is rerun once; refused again, the user signs in anew.
                                    refreshedItem = i;
                                    i--;
                                    continue;
                                }
                                else
                                {
                                    //kill sync and show a message to sign back in.
                                    CurrentCts.Cancel();
                                    // Returning rather than throwing lets the task complete
                                    // normally. FinishSync then sees SyncFailed still false, pops
                                    // the page and starts OAuth because of this flag.
                                    OAuthReauthenticateRequired = true;
                                    return;
                                }
                            }

                            // The flag makes FinishSync leave the page open so the popup from
                            // Reauthenticate stays in front of it.
                            IsReauthenticate = true;
                            Reauthenticate();
                            break;
                        }
                        else if(ex is ConnectionException ||
                           ex is WebServiceAuthException ||
                           ex is WebServiceTimeoutException ||
                           ex is SyncException ||
                           ex is WebException ||
                           ex is FormatException
                       )
                        {
                            // Known network, server and format errors show the exception's own
                            // message. Any error ends the run, so the remaining items are skipped.
                            Device.BeginInvokeOnMainThread( () =>
                            {
                                ErrorMessage = ex.Message;
                                SyncFailed = true;
                            } );
                            break;
                        }
                        else
                        {
                            // Any other exception shows a generic localized message instead of its
                            // own text.
                            Device.BeginInvokeOnMainThread( () =>
                           {
                               ErrorMessage = LabelService.Instance.GetLabel("UnexpectedErrorMessage");
                               SyncFailed = true;
                           } );
                            break;
                        }
                    }                            
                }

            }, CurrentCts.Token )
            .ContinueWith( arg => FinishSync( arg.IsCanceled ) );
        }

        public string SlowRunningMessage
        {
            get
            {
                return _SlowRunningMessage;
            }
            set
            {
                _SlowRunningMessage = value;
                NotifyPropertyChanged( nameof( SlowRunningMessage ) );
            }
        }
        string _SlowRunningMessage;
                    
        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
                NotifyPropertyChanged( nameof( ErrorMessage ) );
            }
        }

        string _ErrorMessage;

        /// <summary>
        /// Runs on the main thread after every StartSyncing task, whatever its outcome. On success
        /// it records the sync date and app version and raises the issue reload. It always raises
        /// the general sync event and takes the last progress step. It closes the page unless a
        /// reauthentication popup or an error message needs to stay visible.
        /// </summary>
        public void FinishSync( bool isCanceled = false )
        {
            Device.BeginInvokeOnMainThread( async () =>
            {
                await App.CurrentApp.PopMenuPagesToRoot();
                // SyncFailed is read here after StartSyncing's main-thread updates were queued, so
                // a failed run keeps LastSyncFailed true.
                if( !SyncFailed )
                {
                    SettingsService.Instance.LastSyncFailed = false;
                    SettingsService.Instance.LastSyncDate = Convert.ToString( DateTime.Now );
                    SettingsService.Instance.LastSyncAppVersion = DependencyService.Get<IAppInfo>().getAppVersion();

                    //Notify all Issue View Models to do a full reload
                    DispatcherService.Instance.OnIssueSyncRequested( this, new EventArgs() );
                }
                //Notify all Observation View Models to do a full reload
                DispatcherService.Instance.OnSyncEvent( this, new EventArgs() );

				if (!isCanceled)
				{
					// Sets the LASTSYNC: field in the more menu.
					mainViewModel.UpdateLastSyncStatus();
				}

                // Uses the extra step counted in TotalSteps, so a fully completed run reaches a
                // Progress of 1.0.
                CurrentStep++;
                CurrentStatus = string.Empty;
                IsSyncing = false;

                var account = LoginService.Instance.CurrentAccount;

                // Warnings are shown before the page closes, and OAuth sign-in starts only after
                // the page is closed.
                if( !IsReauthenticate && !SyncFailed )
                {
                    // so we don't hide the messages on reauthentication
                    await FlushWarnings();
                    await NavigationDelegate.PopModalAsync( true );

                    if (OAuthReauthenticateRequired)
                    {
                        OAuthReauthenticateRequired = false;
                        await SsoService.Instance.StartNewOAuth(account.ZoneUrl);
                    }
                }

                var analyticsProvider = ServiceLocator.Current.Get<IAnalyticsProvider>(false);

                // Zone id stays empty when there is no current account.
                string zoneId = string.Empty;
                if ( account != null )
                {
                    zoneId = account.ZoneId.ToString();
                }

                await analyticsProvider.LogEvent( "GarnoTec Sync", new Dictionary<string, string> { { "Zone Id", zoneId } } );
            } );
        }

        /// <summary>
        /// Combines all collected warnings into one alert, one per line under a header, and clears
        /// the list so they are not repeated on the next sync.
        /// </summary>
        private async Task FlushWarnings()
        {
            if( WarningMessageList.Count > 0 )
            {
                StringBuilder sb = new StringBuilder("Sync finished with the following warning(s):\n");
                foreach( String warning in WarningMessageList)
                {
                    sb.AppendLine(warning);
                }
                WarningMessageList.Clear();

                await NavigationDelegate?.ShowAlert(LabelCodes.Alert, sb.ToString(), LabelCodes.Okay);
            }
        }

        /// <summary>
        /// Clears IsSyncing so Continue can start again from the callback. It then shows the
        /// reauthentication popup with ReauthenticateCallback as its result handler.
        /// </summary>
        private void Reauthenticate()
        {
            Device.BeginInvokeOnMainThread( async () =>
            {
                IsSyncing = false;

                var model = new ReauthenticateViewModel( ReauthenticateCallback );
                await NavigationDelegate.PushPopupAsync( "BraraNor.View.ReauthenticatePage", model, NavigationDelegate );
            } );
        }

        /// <summary>
        /// A successful sign-in clears IsReauthenticate and reruns through Continue. A refused
        /// sign-in just closes the sync page.
        /// </summary>
        private async Task ReauthenticateCallback( bool didReauthenticate )
        {
            if( didReauthenticate )
            {
                IsReauthenticate = false;
                await Continue(); // try again after successful authentication
            }
            else
            {
                await NavigationDelegate.PopModalAsync( true );
            }
        }

        /// <summary>
        /// Priority decides both the run order and QuickSync's cut-off. Upload items 0 to 5 are
        /// added only when there is matching local data. Download items 6 to 11 are always added,
        /// so the list always has at least six entries.
        /// </summary>
        private void InitSyncItems()
        {
            List<SyncItemViewModel> items = new List<SyncItemViewModel>();

            #region New forms -> POST to server

            // Each provider is opened only to test for pending records, then disposed. The upload
            // methods open their own providers when they run.
            using( var incidentDb = ServiceLocator.Current.Get<IIncidentProvider>(true) )
            {
                if( incidentDb.Count() > 0 )
                {
                    items.Add( new SyncItemViewModel( 0, $"{LabelService.Instance.LabelIncident()}", UploadIncidents, SyncItemStatus.None ) );
                }
            }

            using( var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true) )
            using( var contactDb = ServiceLocator.Current.Get<IContactProvider>(true) )
            {
                if( companyDb.SelectUnreconciledCompaniesCount() > 0 || contactDb.SelectUnreconciledContactsCount() > 0 )
                {
                    items.Add( new SyncItemViewModel( 1, $"{LabelService.Instance.LabelContractors()}/{LabelService.Instance.LabelContacts()}", UploadContractors, SyncItemStatus.None ) );
                }
            }

            using( var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true) )
            {
                if( inspectionDb.Count() > 0 )
                {
                    items.Add( new SyncItemViewModel( 2, $"{InspectionsLabel}", UploadInspections, SyncItemStatus.None ) );
                }
            }

            using( var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true) )
            {
                if( issueDb.SelectModifiedIssueCount() > 0 )
                {
                    items.Add( new SyncItemViewModel( 3, $"Modified {LabelService.Instance.GetLabel( "Frm.OpenIssues" )}", UploadService.Instance.UploadIssues, SyncItemStatus.None ) );
                }
            }

            if( ServiceLocator.Current.Get<IStorageService>(false).GetFileCount("jhaform") > 0 )
            {
                items.Add( new SyncItemViewModel( 4, LabelService.Instance.LabelJSA(), async () =>
                {
                    await UploadService.Instance.SendJhaForms( ServiceLocator.Current );
                }, SyncItemStatus.None ) );
            }

            if( ServiceLocator.Current.Get<IStorageService>(false).GetFileCount("pttform") > 0 )
            {
                items.Add( new SyncItemViewModel( 5, LabelService.Instance.LabelPTT(), async () =>
                {
                    await UploadService.Instance.SendPttForms( ServiceLocator.Current );
                }, SyncItemStatus.None ) );
            }

            #endregion

            // These downloads run after all uploads because of their higher priority numbers.
            items.AddRange( new SyncItemViewModel[]
            {
                new SyncItemViewModel( 6, LabelService.Instance.LabelSyncZoneSettings(), DownloadSettings, SyncItemStatus.None ),
                new SyncItemViewModel( 7, LabelService.Instance.GetLabel( "DashboardInfo" ), DashboardInfo, SyncItemStatus.None ),
                new SyncItemViewModel( 8, LabelService.Instance.LabelSyncChecklistData(), DownloadChecklist, SyncItemStatus.None ),
                new SyncItemViewModel( 9, LabelService.Instance.LabelSyncObservables(), DownloadObservables, SyncItemStatus.None ),
                new SyncItemViewModel( 10, $"{LabelService.Instance.LabelProject()} information", DownloadProjects, SyncItemStatus.None ),
                new SyncItemViewModel( 11, LabelService.Instance.GetLabel( "ActionItem.menuTitle" ), SyncActionItems, SyncItemStatus.None )
            } );

            SyncItems = items;
        }

        /// <summary>
        /// Companies and contacts are counted separately, so each upload call is made only when its
        /// own list has unreconciled records. Companies are always sent before contacts.
        /// </summary>
        private async Task UploadContractors()
        {
            int companySyncCount = 0;
            using( var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true) )
            {
                companySyncCount = companyDb.SelectUnreconciledCompanies().Length;
            }

            int contactSyncCount = 0;
            using( var contactDb = ServiceLocator.Current.Get<IContactProvider>(true) )
            {
                contactSyncCount = contactDb.SelectUnreconciledContacts().Length;
            }

            if( companySyncCount > 0 )
            {
                await UploadService.Instance.UploadAllNewContractors();
            }
            if ( contactSyncCount > 0 )
            {
                await UploadService.Instance.UploadAllNewContacts();
            }
        }

        /// <summary>
        /// All providers stay open for the whole loop and are shared with each observation upload.
        /// Each inspection adds one progress step, plus one per unreconciled observation, matching
        /// the counts in TotalSteps. After its observations are sent, an inspection is activated,
        /// its report is sent, and its local data is deleted.
        /// </summary>
        private async Task UploadInspections()
        {
            using( var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true) )
            using( var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true) )
            using( var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true) )
            using( var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true) )
            using( var correctedDb = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(true) )
            using( var inspectionTypeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true) )
            using( var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true) )
            using( var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true) )
            using( var contactDb = ServiceLocator.Current.Get<IContactProvider>(true) )
            using( var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true) )
            using( var customFieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true) )
            using( var customValueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true) )
            {
                // Lower-cased once and reused in every status line for this run.
                var inspectionLabel = LabelService.Instance.GetLabel( "Mobile.inspection" ).ToLower();
                var inspectionList = inspectionDb.SelectUnreconciledInspections();
                var inspectionCount = inspectionList.Count();
                for( int i = 0; i < inspectionCount; i++ )
                {
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        CurrentStep++;
                    } );
                    // Built outside the lambda, which would otherwise read i after the loop moved on.
                    string status = $"Uploading {inspectionLabel} {i + 1} of {inspectionCount}";
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        CurrentStatus = status;
                    } );

                    // The user could have canceled the sync after the inspection was originally uploaded
                    // If so, we don't need to upload the inspection multiple times, so in that case, it's already reconciled
                    int inspectionId;
                    if(inspectionList[i].Reconciled == true)
                    {
                        inspectionId = inspectionList[i].ServerId;
                    }else
                    {
                        inspectionId = await UploadService.Instance.UploadInspectionData( inspectionList[i], inspectionDb );
                    }

                    int? serverId = inspectionId;

                    #region Observation

                    // Only observations not yet reconciled are sent, so ones uploaded in an
                    // earlier interrupted run are skipped.
                    var observationList = observationDb.SelectByInspectionId( inspectionList[i].Id ).ToArray().Where( o => o.Reconciled == false ).ToList();
                    var observationCount = observationList.Count;
                    for (var j = 0; j < observationCount; j++)
                    {
                        // Percent of this inspection's observations, counting the current one. For
                        // example, j = 0 of 4 gives 1/4 * 100 = 25%.
                        string msg = $"Uploading {inspectionLabel} {i + 1} of {inspectionCount} ({(int)((float)(j + 1) / (float)observationCount * 100f) }%)";
                        Device.BeginInvokeOnMainThread( () =>
                        {
                            CurrentStep++;
                        } );
                        Device.BeginInvokeOnMainThread( () =>
                        {
                            CurrentStatus = msg;
                        } );

                        await UploadService.Instance.UploadObservationData(
                            observationList[j],
                            inspectionDb,
                            observationDb,
                            photoDb,
                            unsafeDb,
                            correctedDb,
                            inspectionTypeDb,
                            categoryDb,
                            companyDb,
                            contactDb,
                            ddValueDb,
                            customFieldDb,
                            customValueDb
                            );
                    }

                    #endregion

                    // After activation, a report failure never fails the sync. A SyncException
                    // becomes a warning shown at the end, and any other exception is only logged.
                    // Local data for the inspection is then deleted.
                    if ( serverId.HasValue )
                    {
                        // Activate
                        await UploadService.Instance.InspectionActivate( inspectionList[i] );

                        // Status Report
                        try
                        {
                            await UploadService.Instance.SendInspectionReport( inspectionList[i] );
                        }
                        catch ( SyncException e )
                        {
                            WarningMessageList.Add( e.Message );
                            await Log.Instance.Write( e.Message );
                        }
                        catch (Exception e)
                        {
                            await Log.Instance.Write( e.Message );
                        }

                        // delete the inspection data after successfully uploading inspection
                        InspectionService.Instance.DeleteInspectionAndRelatedData( inspectionList[i].Id);
                    }
                    else
                    {
                        throw new NotImplementedException( "ServerID not returned properly from recently uploaded inspection" );
                    }
                }
            }
        }

        /// <summary>
        /// Uploads every stored incident, one progress step each, and deletes each one with its
        /// associations as soon as the server returns an id. An interrupted run therefore leaves
        /// only the incidents that were not yet sent.
        /// </summary>
        private async Task UploadIncidents()
        {
            using (var incidentDb = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                var incidentsList = incidentDb.SelectAll().ToList();
                var incidentCount = incidentsList.Count();

                var incidentLabel = LabelService.Instance.LabelIncident(false);
                for( int i = 0; i < incidentCount; i++ )
                {
                    // Checked before each incident, so a cancel stops the run between uploads
                    // rather than in the middle of one.
                    CurrentCts.Token.ThrowIfCancellationRequested();

                    Device.BeginInvokeOnMainThread( () =>
                    {
                        CurrentStep = CurrentStep + 1;
                    } );
  
                    string status = $"Uploading {incidentLabel.ToLower()} {i + 1} of {incidentCount}";
                    Device.BeginInvokeOnMainThread( () =>
                    {
                        CurrentStatus = status;
                    } );
                    int? serverId = await UploadService.Instance.UploadIncident(incidentsList[i], incidentDb);

                    if (serverId.HasValue)
                    {
                            incidentDb.DeleteIncidentWithAssociations(incidentsList[i].Id);
                    }
                    else
                    {
                        throw new NotImplementedException("ServerID not returned properly from recently uploaded Incidents");
                    }
                }
            }
        }

        /// <summary>
        /// Checks the token before starting, then also passes it into the download.
        /// </summary>
        private async Task DownloadSettings()
        {
            CurrentCts.Token.ThrowIfCancellationRequested();

            await DownloadService.Instance.PullZoneSettingsAsync(CurrentCts.Token);
        }

        private async Task DashboardInfo()
        {
            // Any failure, cancellation included, is logged and swallowed, so missing dashboard
            // info never fails the sync.
            try
            {
                CurrentCts.Token.ThrowIfCancellationRequested();
                await DownloadService.Instance.DownloadInspectionDashboardInfoAsync(CurrentCts.Token);
            }
            catch(Exception e)
            {
                await Log.Instance.Write(e.Message);
            }
        }

        /// <summary>
        /// Skipped when incidents are turned off for the zone.
        /// </summary>
        private async Task DownloadIncidentDetails()
        {
            if( ZoneSettings.Instance.IsIncidentEnabled )
                await DownloadService.Instance.IncidentDataAsync(CurrentCts.Token);
        }

        private async Task DownloadJhaDefinition()
        {
            if( ZoneSettings.Instance.IsJhaEnabled )
                await DownloadService.Instance.DownloadJhaDefinitionAsync(CurrentCts.Token);
        }

        /// <summary>
        /// Checklist data, then incident details and the JHA definition (each gated by zone
        /// settings), then category groups, in that order.
        /// </summary>
        private async Task DownloadChecklist()
        {
            await DownloadService.Instance.ChecklistSync(CurrentCts.Token);
            await DownloadIncidentDetails();
            await DownloadJhaDefinition();
            await DownloadService.Instance.DownloadCategoryGroupsAsync(CurrentCts.Token);
        }

        private async Task DownloadObservables()
        {
            await DownloadService.Instance.PullContractorsAsync(CurrentCts.Token);
        }

        private async Task DownloadProjects()
        {
            await DownloadService.Instance.PullMyProjectsAsync(CurrentCts.Token);
        }

        /// <summary>
        /// Every changed assignee's progress is sent before the action item download runs. An
        /// upload failure throws before the download starts.
        /// </summary>
        private async Task SyncActionItems()
        {
            Model.ActionItemAssignee[] changedActionItems;
            using( var actionItemAssigneeProvider = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true) )
            {
                changedActionItems = actionItemAssigneeProvider.SelectChanged();
            }

            foreach( var changedActionItem in changedActionItems )
            {
                await UploadService.Instance.UpdateActionItemAssigneeProgress( changedActionItem, true );
            }

            await DownloadService.Instance.DownloadActionItemsAsync(CurrentCts.Token);
        }

        /// <summary>
        /// Builds one line per non-zero count. For example, 2 inspections and 1 incident give two
        /// lines, each starting with its count followed by the localized label. An empty result
        /// means nothing is pending.
        /// </summary>
        private string GetPendingItemsText()
        {
            var labelService = ServiceLocator.Current.Get<ILabelService>(false);
            StringBuilder pendingItems = new StringBuilder();

            if( InspectionsCount > 0 )
            {
                pendingItems.AppendLine( $"{InspectionsCount} {labelService.LabelInspectionsTab()}" );
            }
            if( IssuesCount > 0 )
            {
                pendingItems.AppendLine( $"{IssuesCount} {labelService.LabelIssues()}" );
            }
            if( IncidentsCount > 0 )
            {
                pendingItems.AppendLine( $"{IncidentsCount} {labelService.LabelIncident()}" );
            }
            if( ActionItemsCount > 0 )
            {
                pendingItems.AppendLine( $"{ActionItemsCount} {labelService.GetLabel("ActionItem.menuTitle")}" );
            }
            if( JhaCount > 0 )
            {
                pendingItems.AppendLine( $"{JhaCount} {labelService.GetLabel("Menu.JSA")}" );
            }
            if( PttCount > 0 )
            {
                // The last entry uses Append, so no line break follows it.
                pendingItems.Append( $"{PttCount} {labelService.GetLabel("Menu.PTT")}" );
            }

            return pendingItems.ToString();
        }
    }
}
