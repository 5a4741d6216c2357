/*
 * Builds and maintains the grouped, filtered and sorted list of issues for the open-issues screen,
 * together with the open and resolved counts, the filter banner and the sync status flags. The
 * constructor subscribes to dispatcher events. A modified issue triggers RefreshIssue for a single
 * row, and the download events toggle FetchingIssues and OpenIssuesSyncFailed; a failed or
 * completed download also triggers RefreshEntireList. RefreshEntireList reads every stored issue
 * and filters it by the open-issues list settings. It attaches photos, sorts on two fields by
 * reflection, groups on the primary field and reassigns IssuesGroup. Computed properties without
 * setters are refreshed by raising their names from the setters of the values they depend on.
 */
namespace BraraNor.ViewModel
{
    using BraraNor.DataProvider.Abstraction;
    using BraraNor.ExtensionMethods;
    using BraraNor.Logging;
    using BraraNor.Messaging;
    using BraraNor.Model;
    using BraraNor.Services;
    using BraraNor.Services.Abstraction;
    using BraraNor.Utility;
    using BraraNor.View;
    using BraraNor.ViewModel.ListItems;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Input;
    using Xamarin.Forms;
    using BraraNor.ViewModel.Events;
    using BraraNor.Events;

    /// <summary>
    /// Registers itself with ViewModelLocator on construction. Disposing it disposes the photo
    /// provider it took from the service locator.
    /// </summary>
    public class OpenIssuesListViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Backing fields for the two sync flags, seeded in the constructor from the last known
        /// download status.
        /// </summary>
        private bool openIssuesSyncFailed = false;
        private bool fetchingIssues = false;
        /// <summary>
        /// The bound group list. It is mutated in place while being built, then replaced with a
        /// copy so the binding sees a new reference.
        /// </summary>
        private List<ListItemGroup<OpenIssuesListItemViewModel>> issuesGroup;
        private int _OpenCount;
        private int _ResolvedCount;
        private bool _ResolvedVisible;
        private string _FilterMessage;
        private bool _FilterMessageVisible;
        private bool _NoIssuesFound;
        /// <summary>
        /// Starts true, which keeps NoIssuesFoundVisible false until Loading is set false.
        /// </summary>
        private bool _Loading = true;

        public OpenIssuesListViewModel()
        {
            Title = LabelService.Instance.GetLabel("Frm.OpenIssues");
            IssuesGroup = new List<ListItemGroup<OpenIssuesListItemViewModel>>();

            // This one provider instance is handed to every item view model built in
            // RefreshEntireList and is disposed in Dispose.
            PhotoProvider = ServiceLocator.Current.Get<IPhotoProvider>();

            //Subscribe to Dispatcher event to detect when the issue that is displayed in the issue detail modal has some data changes
            DispatcherService.Instance.IssueModifiedEvent += async (sender, e) =>
            {
                // The dispatcher does not await this async handler, so RefreshIssue, including its
                // 250 ms delay, runs on its own after the event returns. The cast expects
                // IssueModifiedEventArgs.
                await RefreshIssue(((e as IssueModifiedEventArgs).IssueId));
            };

            ViewModelLocator.Instance.Register<OpenIssuesListViewModel>(this);
            DispatcherService.Instance.IssueDownloadStarted += Instance_IssueDownloadStartedEvent;
            DispatcherService.Instance.IssueDownloadFailed += Instance_IssueDownloadFailed;
            DispatcherService.Instance.IssueDownloadCompleted += Instance_IssueDownloadCompleted;

            // The result is null-checked, so when no settings service is available both flags
            // start false.
            var settingsService = ServiceLocator.Current.Get<ISettingsService>(false);
            // Restores a download state that began or failed before this view model existed, so
            // the banner and spinner match it at once.
            OpenIssuesSyncFailed = settingsService != null && (settingsService.LastKnownIssueDownloadStatus == SyncOperationStatus.Failed);
            FetchingIssues = settingsService != null && (settingsService.LastKnownIssueDownloadStatus == SyncOperationStatus.Started);
        }

        /// <summary>
        /// Public and settable. Dispose disposes whatever instance it holds at that time.
        /// </summary>
        public IPhotoProvider PhotoProvider
        {
            get;
            set;
        }

        public ICommand RefreshCommand
        {
            get
            {
                // Wraps RefreshRequested, which asks the dispatcher for a sync rather than
                // reloading the list directly.
                return GetCommand(RefreshRequested);
            }
        }

        public List<ListItemGroup<OpenIssuesListItemViewModel>> IssuesGroup
        {
            get
            {
                return issuesGroup;
            }

            set
            {
                issuesGroup = value;
                NotifyPropertyChanged();
            }
        }

        public String IssueCountLabel
        {
            get
            {
                // With OpenCount 3, ResolvedCount 2 and ResolvedVisible true this gives "3 open 2
                // resolved". With ResolvedVisible false it gives "3 open " with a trailing space.
                return string.Format("{0} open {1}{2}", this.OpenCount, this.ResolvedVisible ? ResolvedCount.ToString() :string.Empty, this.ResolvedVisible ? " resolved" : string.Empty);
            }           
        }

        public int OpenCount
        {
            get
            {
                return _OpenCount;
            }
            set
            {
                _OpenCount = value;
                // Raises only IssueCountLabel, not OpenCount itself, since the label is what the
                // view shows.
                NotifyPropertyChanged("IssueCountLabel");
            }
        }

        public int ResolvedCount
        {
            get
            {
                return _ResolvedCount;
            }
            set
            {
                _ResolvedCount = value;
                NotifyPropertyChanged("IssueCountLabel");
            }
        }

        public bool ResolvedVisible
        {
            get
            {
                return _ResolvedVisible;
            }
            set
            {
                _ResolvedVisible = value;
                NotifyPropertyChanged("IssueCountLabel");
            }
        }

        public String FilterMessage
        {
            get
            {
                return _FilterMessage;
            }
            set
            {
                _FilterMessage = value;
                NotifyPropertyChanged("FilterMessage");
            }
        }

        public bool FilterMessageVisible
        {
            get
            {
                return _FilterMessageVisible;
            }
            set
            {
                _FilterMessageVisible = value;
                NotifyPropertyChanged("FilterMessageVisible");
                // The no-issues text depends on the same settings as the banner, so it is re-read
                // whenever the banner visibility changes.
                NotifyPropertyChanged("NoIssuesFoundText");
            }
        }

        public string NoIssuesFoundText
        {
            get
            {
                var settings = OpenIssuesListSettingsService.Instance.Settings;

                // Switches to the "matching search" wording when any of these settings narrows the
                // list. These are any text filter, hidden unresolved issues, or an enabled date
                // bound.
                if (settings.FilterCategory.IsNotEmpty() ||
                    settings.FilterCompany.IsNotEmpty() ||
                    settings.FilterContact.IsNotEmpty() ||
                    settings.FilterInspector.IsNotEmpty() ||
                    settings.FilterProject.IsNotEmpty() ||
                    settings.FilterSeverity.IsNotEmpty() ||
                    settings.FilterSubcategory.IsNotEmpty() ||
                    !settings.ShowUnresolvedIssues ||
                    settings.FromDateEnabled ||
                    settings.ToDateEnabled)
                {
                    // Both labels hold a format placeholder that is filled with the localized word
                    // for issues.
                    return string.Format(LabelService.Instance.GetLabel("NoIssuesFoundMatchingSearch"), LabelService.Instance.LabelIssues());
                }

                return string.Format(LabelService.Instance.GetLabel("NoIssuesFound"), LabelService.Instance.LabelIssues());
            }
        }

        public bool OpenIssuesSyncFailed
        {
            get
            {
                return openIssuesSyncFailed;
            }

            set
            {
                openIssuesSyncFailed = value;
                NotifyPropertyChanged();
            }
        }

        public bool FetchingIssues
        {
            get
            {
                return fetchingIssues;
            }

            set
            {
                fetchingIssues = value;
                NotifyPropertyChanged();
            }
        }

        public bool NoIssuesFoundVisible
        {
            get
            {
                // Suppresses the empty message while loading, so an empty list that is still
                // loading does not show it.
                return NoIssuesFound && !Loading;
            }
        }

        public bool NoIssuesFound
        {
            get
            {
                return _NoIssuesFound;
            }
            set
            {
                _NoIssuesFound = value;
                // The visibility and the text both depend on this flag, so both are raised here.
                NotifyPropertyChanged("NoIssuesFoundVisible");
                NotifyPropertyChanged("NoIssuesFoundText");
            }
        }

        public bool Loading
        {
            get
            {
                return _Loading;
            }
            set
            {
                _Loading = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("NoIssuesFoundVisible");
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                // A new Command is built on every read. Its can-execute check always returns true.
                return new Command(async () =>
                {
                    await Help();
                }, () => { return true; });
            }
        }

        private async System.Threading.Tasks.Task Help()
        {
            // Without a navigation delegate the tap does nothing.
            if (this.NavigationDelegate != null)
            {
                await this.NavigationDelegate.PushPopupAsync(typeof(OpenIssuesHelpPage).FullName, new OpenIssuesHelpViewModel(this.NavigationDelegate), this.NavigationDelegate);
            }
        }

        public ICommand SettingsCommand
        {
            get
            {
                // Built fresh on each read, like HelpCommand.
                return new Command(async () =>
                {
                    await Settings();
                });
            }
        }

        private async System.Threading.Tasks.Task Settings()
        {
            if (this.NavigationDelegate != null)
            {
                // The analytics event is recorded only when navigation will happen, because it
                // sits inside the null check.
                await RecordAnalyticsEvent("Settings Icon Tapped In Open Issues");
                await this.NavigationDelegate.PushAsync(typeof(IssueConfigPage).FullName, null, animated: true);
            }
        }

        /// <summary>
        /// Reloads the full issue by id from a fresh provider, which is disposed before navigation
        /// starts. If no issue has that id, no page is shown.
        /// </summary>
        public async System.Threading.Tasks.Task Select(OpenIssuesListItemViewModel itemViewModel)
        {
            await RecordAnalyticsEvent("Open Issue Viewed");
            Issue issue = null;

            //This is used to pass all the data from db into the ViewModel for an open issue which is displayed in modal.
            using (var db = ServiceLocator.Current.Get<IIssueProvider>()) {
                issue = db.SelectById(itemViewModel.IssueId);
            }

            if (issue != null) {
                await this.NavigationDelegate.PushModalAsync(typeof(OpenIssueDetailsPage).FullName, new OpenIssueDetailsViewModel(issue, this.NavigationDelegate));
            }
        }

        /// <summary>
        /// Refreshes an individual issues in the list based on the issue id
        /// </summary>
        public async System.Threading.Tasks.Task RefreshIssue(int issueId, bool showLoadingPopup = true)
        {
            await System.Threading.Tasks.Task.Delay(250);
            await Log.Instance.Write("Refreshing individual issue...");
            //Load issue from database
            using (var db = ServiceLocator.Current.Get<IIssueProvider>()) {
                // Finds the row for this id in the first group that holds it. Only that row is
                // examined, then the loop breaks. If the id is in no group, only the recount below
                // runs.
                foreach (var issueGroup in this.IssuesGroup) {
                    var issues = issueGroup.Where(i => (i.IssueId == (issueId)));
                    if (issues.Count() > 0) {
                        OpenIssuesListItemViewModel issue = issues.First();

                        var dbIssue = db.SelectById(issueId);
                        // An issue missing from the database leaves the row as it is.
                        if (dbIssue == null)
                        {
                            break;
                        }

                        // The analytics status reflects the stored issue's corrected flag, not a
                        // change compared with the row.
                        if (dbIssue.IsCorrected == true) {
                            await RecordAnalyticsEvent("Modified Open Issue", new Dictionary<string, string>() { { "Status", "Corrected" } });
                        }
                        else {
                            await RecordAnalyticsEvent("Modified Open Issue", new Dictionary<string, string>() { { "Status", "Modified" } });
                        }

                        var settings = OpenIssuesListSettingsService.Instance.Settings;
                        // If the issue's new state is now excluded by the show-resolved or
                        // show-unresolved setting, its row is dropped. An emptied group is dropped
                        // too, so no header is left with no rows.
                        if ((!settings.ShowResolvedIssues && dbIssue.IsCorrected == true) || (!settings.ShowUnresolvedIssues && dbIssue.IsCorrected == false)) {
                            issueGroup.Remove(issue);
                            if (issueGroup.Count == 0) {
                                //Remove the category header as well
                                this.IssuesGroup.Remove(issueGroup);
                            }
                        }
                        else if (issue.Corrected != dbIssue.IsCorrected)
                        {
                                // Only the corrected flag is copied onto the row; its other
                                // displayed fields keep their old values.
                                issue.Corrected = dbIssue.IsCorrected;
                        }
                        // Leaving right away also stops the foreach from continuing over a list
                        // that may just have had a group removed.
                        break;
                    }
                }
            }

            //Update open and resolved count
            var openCount = 0;
            // Counts are recomputed from the rows still shown. For example, rows with Corrected
            // false, false and true give OpenCount 2 and ResolvedCount 1.
            var resolvedCount = 0;
            foreach (var issueGroup in this.IssuesGroup) {
                openCount = openCount + issueGroup.Count(i => i.Corrected == false);
                resolvedCount = resolvedCount + issueGroup.Count(i => i.Corrected == true);
            }

            this.OpenCount = openCount;
            this.ResolvedCount = resolvedCount;

            // Reassigning a copy, as at the end of RefreshEntireList, is what makes the bound view
            // redisplay the edited groups.
            this.IssuesGroup = new List<ListItemGroup<OpenIssuesListItemViewModel>>(this.IssuesGroup.ToArray());
        }

        public void RefreshEntireList()
        {
            // Clears the displayed list right away, before the rebuild.
            this.IssuesGroup = new List<ListItemGroup<OpenIssuesListItemViewModel>>();

            OpenIssueListSettings settings = OpenIssuesListSettingsService.Instance.Settings;

            Issue[] issues = null;

            using (var db = ServiceLocator.Current.Get<IIssueProvider>()) {
                // Every stored issue is loaded, and all filtering happens in memory below.
                issues = db.SelectAll().ToArray();
            }

            OpenIssuesSortFieldType sort1Type = settings.SortField1Type;
            OpenIssuesSortFieldType sort2Type = settings.SortField2Type;

            // These names are looked up as properties on the item view models by reflection, for
            // both sorting and grouping.
            var sort1ColumnName = this.GetSortColumnName(sort1Type);
            var sort2ColumnName = this.GetSortColumnName(sort2Type);

            // A field is hidden on each row when it is the primary sort field, because the group
            // header already shows it.
            var visibilitySettings = new
            {
                ShowProject = sort1Type != OpenIssuesSortFieldType.Project,
                ShowSegment = settings.DisplaySegment && sort1Type != OpenIssuesSortFieldType.Segment,
                ShowCompany = settings.DisplayCompany && sort1Type != OpenIssuesSortFieldType.Company,
                ShowContact = settings.DisplayCompany && sort1Type != OpenIssuesSortFieldType.Contact,
                ShowSubcategory = settings.DisplaySubcategory,
                ShowDate = settings.DisplayDate,
                ShowInspector = settings.DisplayInspector && sort1Type != OpenIssuesSortFieldType.Inspector,
                ShowPhoto = true,
                ShowIssueId = settings.DisplayIssueId
            };

            // Only DateDescending reverses a sort level. Every other field, including DateAscending, sorts
            // ascending.
            var descPrimarySort = sort1Type == OpenIssuesSortFieldType.DateDescending;
            var descSecondarySort = sort2Type == OpenIssuesSortFieldType.DateDescending;
            // When multiple inspectors are off, the secondary inspector is neither filtered on nor
            // counted in the banner, and the item view models are told so.
            var secondaryInspectorsEnabled = ZoneSettings.Instance.IsMultipleInspectorsEnabled;

            // An issue passes only if every condition holds. An empty or null filter string places
            // no restriction. Text filters need an exact match, except the inspector filters,
            // which match a substring: "ab" matches "cab". Date bounds compare the inspection
            // date's day and are inclusive at both ends. With both show-resolved and
            // show-unresolved off, nothing passes.
            var filteredIssues = issues.Where(i =>
            {
                return (String.IsNullOrEmpty(settings.FilterProject) || (settings.FilterProject != null && i.ProjectTitle != null && i.ProjectTitle.Equals(settings.FilterProject))) &&
                    ((settings.ShowResolvedIssues && i.IsCorrected == true) || (settings.ShowUnresolvedIssues && i.IsCorrected == false)) &&
                    (String.IsNullOrEmpty(settings.FilterSeverity) || (settings.FilterSeverity != null && i.SeverityValue != null && i.SeverityValue.Equals(settings.FilterSeverity))) &&
                    (String.IsNullOrEmpty(settings.FilterCategory) || (settings.FilterCategory != null && i.CategoryLabel != null && i.CategoryLabel.Equals(settings.FilterCategory))) &&
                    (String.IsNullOrEmpty(settings.FilterCompany) || (settings.FilterCompany != null && i.ContractorName != null && i.ContractorName.Equals(settings.FilterCompany))) &&
                    (String.IsNullOrEmpty(settings.FilterContact) || (settings.FilterContact != null && i.ContactName != null && i.ContactName.Equals(settings.FilterContact))) &&
                    ((!settings.FromDateEnabled) || (settings.FromDateEnabled && i.InspectionDate.Date.CompareTo(settings.FilterFromDate) >= 0)) &&
                    ((!settings.ToDateEnabled) || (settings.ToDateEnabled && i.InspectionDate.Date.CompareTo(settings.FilterToDate) <= 0)) &&
                    (String.IsNullOrEmpty(settings.FilterInspector) || (settings.FilterInspector != null && i.InspectorName != null && i.InspectorName.Contains(settings.FilterInspector))) &&
                    (!secondaryInspectorsEnabled || String.IsNullOrEmpty(settings.FilterSecondaryInspector) || (settings.FilterSecondaryInspector != null && i.SecondaryInspectorName != null && i.SecondaryInspectorName.Contains(settings.FilterSecondaryInspector))) &&
                    (String.IsNullOrEmpty(settings.FilterProject) || (settings.FilterProject != null && i.ProjectTitle != null && i.ProjectTitle.Equals(settings.FilterProject))) &&
                    (String.IsNullOrEmpty(settings.FilterSeverity) || (settings.FilterSeverity != null && i.SeverityValue != null && i.SeverityValue.Equals(settings.FilterSeverity))) &&
                    (String.IsNullOrEmpty(settings.FilterSubcategory) || (settings.FilterSubcategory != null && i.SubCategoryLabel != null && i.SubCategoryLabel.Equals(settings.FilterSubcategory)));
            }).ToArray();

            // The counts come from the filtered set, so they reflect the active filters. With
            // resolved issues hidden, ResolvedCount is 0 and its part of the label is hidden.
            OpenCount = filteredIssues.Count(i => (i.IsCorrected == false));
            ResolvedCount = filteredIssues.Count(i => (i.IsCorrected == true));
            ResolvedVisible = settings.ShowResolvedIssues;

            Photo[] photos;
            using (var db = ServiceLocator.Current.Get<IPhotoProvider>())
            {
                // One batched query fetches photos for all filtered issues instead of one query
                // per issue.
                photos = db.SelectUncorrectedPhotosByIssueIdArray(filteredIssues.Select(i => i.Id).ToArray());
            }

            List<OpenIssuesListItemViewModel> viewModels = new List<OpenIssuesListItemViewModel>();
            for (var i = 0; i < filteredIssues.Length; i++)
            {
                Issue filteredIssue = filteredIssues[i];

                Photo firstPhoto = null;
                // Keeps only photos belonging to this issue as an issue entity. The first match
                // becomes the row's photo, and the photo stays null when there is none.
                var photoMatches = photos.Where(p => p.entityId == filteredIssue.Id && p.entityType == Photo.PhotoEntityType.ISSUE);
                if (photoMatches.Count() > 0)
                {
                    firstPhoto = photoMatches.First();
                }

                var vm = new OpenIssuesListItemViewModel(
                           PhotoProvider,
                           filteredIssue,
                           visibilitySettings.ShowProject,
                           visibilitySettings.ShowSegment,
                           visibilitySettings.ShowCompany,
                           visibilitySettings.ShowContact,
                           visibilitySettings.ShowSubcategory,
                           visibilitySettings.ShowDate,
                           visibilitySettings.ShowInspector,
                           secondaryInspectorsEnabled,
                           visibilitySettings.ShowPhoto,
                           visibilitySettings.ShowIssueId,
                           firstPhoto);
                viewModels.Add(vm);
            }

            OpenIssuesListItemViewModel[] items;

            // The four branches cover every pairing of the two sort directions. Keys are the
            // ToString text of the reflected property, so values are compared as strings, not in
            // their native type.
            if (descPrimarySort && descSecondarySort)
            {
                items = viewModels.
                    OrderByDescending(i => i.GetType().GetRuntimeProperty(sort1ColumnName).GetValue(i).ToString()).
                    ThenByDescending(i => i.GetType().GetRuntimeProperty(sort2ColumnName).GetValue(i).ToString()).
                    ToArray();
            }
            else if (descPrimarySort && !descSecondarySort)
            {
                items = viewModels.
                    OrderByDescending(i => i.GetType().GetRuntimeProperty(sort1ColumnName).GetValue(i).ToString()).
                    ThenBy(i => i.GetType().GetRuntimeProperty(sort2ColumnName).GetValue(i).ToString()).
                    ToArray();
            }
            else if (!descPrimarySort && descSecondarySort)
            {
                items = viewModels.
                    OrderBy(i => i.GetType().GetRuntimeProperty(sort1ColumnName).GetValue(i).ToString()).
                    ThenByDescending(i => i.GetType().GetRuntimeProperty(sort2ColumnName).GetValue(i).ToString()).
                    ToArray();
            }
            else
            {
                items = viewModels.
                    OrderBy(i => i.GetType().GetRuntimeProperty(sort1ColumnName).GetValue(i).ToString()).
                    ThenBy(i => i.GetType().GetRuntimeProperty(sort2ColumnName).GetValue(i).ToString()).
                    ToArray();
            }

            // A date primary sort groups by month and year, so rows sorted by day fall under month
            // headers. Any other field groups by the same text it was sorted on. GroupBy keeps the
            // order in which keys first appear, so the headers follow the sort.
            var groupedItems = sort1ColumnName.Equals("DateYYYYMMDD")
                ? items.GroupBy(item => item.DateMonthAndYear)
                : items.GroupBy(item => item.GetType().GetRuntimeProperty(sort1ColumnName).GetValue(item).ToString()); //Group the list into categories (group by category value)

            // The banner is recomputed on every rebuild from the same settings used to filter.
            UpdateFiltersMessage(settings);

            // Setting QaIdentifier to use it for QA
            int ct = 0;
            // The counter runs across all groups. With two rows in the first group and one in the
            // second, the identifiers are OpenIssueListItem0, OpenIssueListItem1 and
            // OpenIssueListItem2.
            foreach (var group in groupedItems)
            {
                ListItemGroup< OpenIssuesListItemViewModel > subgroup = new ListItemGroup<OpenIssuesListItemViewModel>(group.Key);
                foreach (OpenIssuesListItemViewModel vm in group)
                {
                    vm.QaIdentifier = string.Format("OpenIssueListItem{0}", ct);
                    subgroup.Add(vm);
                    ct++;
                }
                // Adding to the existing list raises no change notification. The reassignment at
                // the end of this method is what publishes the groups.
                IssuesGroup.Add(subgroup);
            }

            // True when filtering left nothing, which also switches the empty-list text and
            // visibility.
            NoIssuesFound = IssuesGroup.Count == 0;

            //For some odd reason we need to recreate the group again and re-assign it to get the groups to display.
            this.IssuesGroup = new List<ListItemGroup<OpenIssuesListItemViewModel>>(IssuesGroup.ToArray());
        }

        private void UpdateFiltersMessage(OpenIssueListSettings settings)
        {
            // Counts the active filters for the banner. Show-resolved and show-unresolved are not
            // counted. For example, a from-date plus a project filter gives 2, which selects the
            // plural label with that number.
            var filterCount = 0;

            if (settings.FromDateEnabled) {
                filterCount++;
            }

            if (settings.ToDateEnabled) {
                filterCount++;
            }

            if (settings.FilterInspector.IsNotEmpty()) {
                filterCount++;
            }

            // Counted only when multiple inspectors are enabled, matching the filter, which
            // ignores this field otherwise.
            if (settings.FilterSecondaryInspector.IsNotEmpty() && ZoneSettings.Instance.IsMultipleInspectorsEnabled) {
                filterCount++;
            }


            if (settings.FilterProject.IsNotEmpty()) {
                filterCount++;
            }

            if (settings.FilterCategory.IsNotEmpty()) {
                filterCount++;
            }

            if (settings.FilterCompany.IsNotEmpty()) {
                filterCount++;
            }

            if (settings.FilterContact.IsNotEmpty()) {
                filterCount++;
            }

            if (settings.FilterSeverity.IsNotEmpty()) {
                filterCount++;
            }

            if (settings.FilterSubcategory.IsNotEmpty()) {
                filterCount++;
            }

            // More than one filter gives the plural label formatted with the count, one filter
            // gives the singular label, and none gives an empty string.
            FilterMessage = filterCount > 1
                ? String.Format(LabelService.Instance.GetLabel("IssuesSearchFilterHeader_PL"), filterCount)
                : filterCount == 1
                    ? LabelService.Instance.GetLabel("IssuesSearchFilterHeader_SI")
                    : String.Empty;

            FilterMessageVisible = filterCount > 0;
        }

        /// <summary>
        /// Resets the items in the list. Used on logout to prevent user data from remaining in the UI.
        /// </summary>
        public void Reset()
        {
            // Only the list is replaced. The counts, the banner text and the flags keep their
            // values and are merely re-raised.
            this.IssuesGroup = new List<ListItemGroup<OpenIssuesListItemViewModel>>();
            this.NotifyPropertyChanged("FilterMessage");
            this.NotifyPropertyChanged("NoIssuesFoundText");
            this.NotifyPropertyChanged("NoIssuesFound");
        }

        public void Dispose()
        {
            try
            {
                // An already disposed provider is ignored. Any other exception from Dispose
                // propagates.
                this.PhotoProvider.Dispose();
            }
            catch (ObjectDisposedException) { }
        }

        private async System.Threading.Tasks.Task RefreshRequested()
        {
            await Log.Instance.Write("User pressed open issues refresh button.");
            await RecordAnalyticsEvent("Refresh Button Tapped In Open Issues");
            // Clears the failure banner before the request. The dispatcher's started, completed or
            // failed events then drive the flags and the reload.
            this.OpenIssuesSyncFailed = false;
            DispatcherService.Instance.OnIssueSyncRequested(this, new System.EventArgs());
        }

        private void Instance_IssueDownloadFailed(object sender, EventArgs e)
        {
            // Even after a failed download the list is rebuilt from what is stored locally.
            this.OpenIssuesSyncFailed = true;
            this.FetchingIssues = false;
            this.RefreshEntireList();
        }

        private void Instance_IssueDownloadCompleted(object sender, EventArgs e)
        {
            // Both flags are cleared before the rebuild, so the banner and spinner are gone when
            // the new list appears.
            this.FetchingIssues = false;
            this.OpenIssuesSyncFailed = false;
            this.RefreshEntireList();
        }


        private void Instance_IssueDownloadStartedEvent(object sender, System.EventArgs e)
        {
            // Only the flags change here. The list keeps its current rows until the download
            // completes or fails.
            this.OpenIssuesSyncFailed = false;
            this.FetchingIssues = true;
        }

        /// <summary>
        /// Maps a sort field to the item view model property that is read by reflection.
        /// DateAscending, DateDescending and any other value fall to DateYYYYMMDD.
        /// </summary>
        private string GetSortColumnName(OpenIssuesSortFieldType sortFieldType)
        {
            // Each returned name must exist as a readable property on OpenIssuesListItemViewModel,
            // because sorting and grouping look it up by reflection at runtime.
            switch (sortFieldType) {
                case OpenIssuesSortFieldType.Project: return "ProjectTitle";
                case OpenIssuesSortFieldType.Segment: return "Segment";
                case OpenIssuesSortFieldType.Company: return "Company";
                case OpenIssuesSortFieldType.Contact: return "Contact";
                case OpenIssuesSortFieldType.Inspector: return "Inspector";
                default:
                    return "DateYYYYMMDD";
            }
        }
    }
}
