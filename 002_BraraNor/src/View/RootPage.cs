/*
 * Main shell: a master-detail page whose menu is a MenuPage and whose detail is one
 * GarnoTecNavigationPage per page type. MenuPageCache keeps each type's navigation page, so
 * switching back through NavigateAsyncToPage resumes its stack instead of rebuilding it. The
 * constructor picks the first detail page from login state and launch options. OnAppearing offers
 * a sync or shows the login modal. Sync, which every login event also starts, shows a SyncPage
 * modal unless one is already showing.
 */
namespace BraraNor.View {
    using Logging;
    using Services;
    using BraraNor.Events;
    using System;
    using System.Collections.Generic;
    using Utility;
	using Xamarin.Forms;

	public class RootPage : MasterDetailPage {
		// MARK: Properties 
		private SyncPage _SyncPage;
		/// <summary>
		/// Becomes true on the first OnAppearing that finds an account or pushes the login modal,
		/// so that modal is pushed at most once per RootPage.
		/// </summary>
		private bool FirstLoginShown;

		/// Lock object to ensure only one sync instance is allowed to run
		private readonly object SyncLock = new object();
		/// <summary>
		/// Keyed by page type; each entry is the navigation page whose stack is kept and reused
		/// when that menu item is chosen again.
		/// </summary>
		private readonly Dictionary<System.Type, GarnoTecNavigationPage> MenuPageCache = new Dictionary<System.Type, GarnoTecNavigationPage>();

		// MARK: Constructors
		public RootPage(GarnoTecLaunchOptions launchOptions = null)
		{
			// Login state is read once here; the initial page does not change if the user logs in
			// later.
			var loggedIn = LoginService.Instance.CurrentAccount != null;
			Master = new MenuPage(this);

			GarnoTecPage initialPage = null;
			if (loggedIn)
			{
				// NEW_ACTION_ITEM_ASSIGNED opens the action items list; any other mode, or no
				// options, opens the inspections list, and either way the menu starts closed.
				if (launchOptions != null && launchOptions.Mode == GarnoTecLaunchOptionsMode.NEW_ACTION_ITEM_ASSIGNED)
				{
					initialPage = new ActionItemsListPage();
					IsPresented = false;
				}
				else
				{
					initialPage = new InspectionsListPage
					{
						Title = LabelService.Instance.LabelInspectionsTab()
					};
					IsPresented = false;
				}
			}
			else
			{
				// Without an account the support page is shown and IsPresented is left as it is.
				initialPage = new SupportPage
				{
					Title = LabelService.Instance.LabelSupport()
				};
			}

			var navigationPage = new GarnoTecNavigationPage(initialPage);
			// The menu highlight is updated only if a MainViewModel is already registered with the
			// locator.
			if (Services.ViewModelLocator.Instance.HasViewModel<ViewModel.MainViewModel>())
			{
				Services.ViewModelLocator.Instance.Get<ViewModel.MainViewModel>().SetSelectedMenuButton(initialPage.GetType().ToString());
			}

			// Caching the initial page means a later NavigateAsyncToPage for the same type reuses
			// this navigation page.
			MenuPageCache.Add(initialPage.GetType(), navigationPage);
			Detail = navigationPage;

			if (loggedIn) {
				// A QR code launch is forwarded only when logged in and a group id is present,
				// with this page as sender.
				if (launchOptions != null && launchOptions.Mode == GarnoTecLaunchOptionsMode.QR_CODE)
				{
					if (launchOptions.QrCodeGroupId.HasValue)
                    {
                        DispatcherService.Instance.OnQRCodeDetected(this, launchOptions.QrCodeGroupId.Value);
                    }
				}
			}
            
            MasterBehavior = MasterBehavior.Popover;
            // The last-sync status is refreshed whenever the menu is opened or closed.
            this.IsPresentedChanged += (sender, e) =>
            {
                ((Master as MenuPage).ViewModel as ViewModel.MainViewModel).UpdateLastSyncStatus();
			};

			// Each login event starts a sync without animation.
			DispatcherService.Instance.LoginEvent += async (sender, e) => await Sync(false);
		}

		public async System.Threading.Tasks.Task PopMenuPagesToRoot() {
			// Stacks are popped one after another, each awaited before the next.
			foreach (var menuItem in MenuPageCache)
			{
				if (menuItem.Value != null) 
				{
					await menuItem.Value.PopToRootAsync();
				}
			}		
		}

		public void PopInspectionPageToRoot()
		{
			GarnoTecNavigationPage itemPage = null;
			System.Type pageType = System.Type.GetType("BraraNor.View.InspectionsListPage");
			// Acts only if the inspections list has been shown and cached; the pop is started but
			// not awaited, so this returns before it completes.
			if (MenuPageCache.TryGetValue(pageType, out itemPage))
			{
				itemPage.PopToRootAsync();
			}
		}

        /// <summary>
        /// Call this method to change the visible page.
        /// If the page is already initialized, it will resume where you last left off.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="pageType">Page type.</param>
        public async System.Threading.Tasks.Task NavigateAsyncToPage(string pageType, GarnoTecLaunchOptions launchOptions)
		{
			GarnoTecNavigationPage ItemPage = null;
			System.Type resolvedPageType = System.Type.GetType(pageType);

			// A name that does not resolve leaves the detail page and the menu untouched.
			if (resolvedPageType != null) {
				if (Services.ViewModelLocator.Instance.HasViewModel<ViewModel.MainViewModel>()) {
                    Services.ViewModelLocator.Instance.Get<ViewModel.MainViewModel>().SetSelectedMenuButton(pageType);
                }
				
				if (!MenuPageCache.TryGetValue(resolvedPageType, out ItemPage))
				{
					// The first visit to a type builds it through its parameterless constructor
					// and caches its navigation page.
					ItemPage = new GarnoTecNavigationPage((Page)Activator.CreateInstance(resolvedPageType));

					MenuPageCache.Add(resolvedPageType, ItemPage);
				}

				if (ItemPage == null) {
					return;
				}
				Detail = ItemPage;

				// Any launch options reset the chosen stack to its root first; for QR_CODE with a
				// group id, the detector event is then raised with a fresh EventArgs as sender.
				if (launchOptions != null) {
					await ItemPage.PopToRootAsync();
					if (launchOptions.Mode == GarnoTecLaunchOptionsMode.QR_CODE)
					{
						if (launchOptions.QrCodeGroupId.HasValue) {
							await Log.Instance.Write(MenuPageCache.Values.ToString());
                            DispatcherService.Instance.OnQRCodeDetected(new EventArgs(), launchOptions.QrCodeGroupId.Value);
						}
					}                                                                        
				}

				IsPresented = false;
			}
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			var initialSyncPerformed = SettingsService.Instance.InitialSyncPerformed;

			// Order matters: saved observation state suppresses every prompt, a failed last sync
			// asks to resume only when online, and only otherwise is the age of the last sync
			// checked.
			if (LoginService.Instance.CurrentAccount != null) {
				FirstLoginShown = true;
				if (StateService.Instance.GetObservationDetailsState() != null) {
					await Log.Instance.Write("Previous observation state found.");
				} else if (SettingsService.Instance.LastSyncFailed && !App.CurrentApp.SuppressSyncReminder && DependencyService.Get<Interfaces.IConnectivity>().IsInternetAvailable()) {
					if (await DisplayAlert(
						LabelService.Instance.GetLabel("IncompleteSyncAlertTitle"),
						LabelService.Instance.GetLabel("IncompleteSyncAlertBody"),
						LabelService.Instance.GetLabel("IncompleteSyncAlertYes"),
						LabelService.Instance.GetLabel("IncompleteSyncAlertNo"))) {
						await Sync();
					}
				}
				else if (!App.CurrentApp.SuppressSyncReminder) {
					var lastSyncText = SettingsService.Instance.LastSyncDate;

					// A missing or unparsable date shows no reminder.
					if (lastSyncText != null) {
						DateTime lastSyncDate;
						if (DateTime.TryParse(lastSyncText, out lastSyncDate)) {
							// Days counts whole days, so with SyncReminderDays at 7, a last sync 7
							// days 23 hours ago gives 7 and no prompt, while 8 days gives 8 and
							// prompts.
							var days = DateTime.Now.Subtract(lastSyncDate).Days;
							if (days > ZoneSettings.Instance.SyncReminderDays) {
								if (await DisplayAlert(
									LabelService.Instance.GetLabel("SyncReminderTitle"),
									LabelService.Instance.GetLabel("SyncReminderBody"),
									LabelService.Instance.GetLabel("IncompleteSyncAlertYes"),
									LabelService.Instance.GetLabel("IncompleteSyncAlertNo"))) {
									await Sync();
								}
							}
						}
					}
				}
			} else if (!FirstLoginShown) {
				FirstLoginShown = true;
				await Navigation.PushModalAsync(new GarnoTecNavigationPage(new LoginPage()), false);
			}

			// Set on every appearance, so the sync prompts above can appear only while the flag
			// was still false on entry.
			App.CurrentApp.SuppressSyncReminder = true;
		}

		// MARK: Methods
		/// <summary>
		/// Performs a Sync if one for this instance is not already running
		/// </summary>
		public async System.Threading.Tasks.Task Sync(bool animate = true)
		{
			// ensure only one sync runs for this instance
			lock(this.SyncLock)
			{
				// Marked as performed before the check, so even a request ignored as a duplicate
				// sets the flag.
				SettingsService.Instance.InitialSyncPerformed = true;

				// Showing on the current SyncPage decides whether a new one is needed; the check
				// and the push sit under SyncLock so two callers cannot both see no sync running.
				if (this._SyncPage == null || !this._SyncPage.Showing)
				{
					// The SyncPage shares the menu's MainViewModel, the same one whose last-sync
					// status the menu refreshes.
					this._SyncPage = new SyncPage((this.Master as MenuPage).ViewModel as ViewModel.MainViewModel);
					// C# does not allow await inside a lock block, so the modal push is started
					// and this method returns without waiting for it.
					this.Navigation.PushModalAsync(this._SyncPage, animate);
				}
				else
				{
					Log.Instance.Write("Already syncing... ignoring extra sync request.");
				}
			}
		}
	}

}
