/*
 * Edits a working copy of the open-issue list settings and commits it to the shared settings
 * object only when Save succeeds. The constructor copies the shared settings into private fields
 * through the public setters. The pick commands open a selection popup whose callback writes the
 * chosen value back into one field, and the toggles bind straight to the boolean properties. Save
 * checks the working copy, writes every field onto the shared settings, persists them through a
 * provider from the service locator, closes the page and asks the open-issues list to refresh.
 * Reset reloads the fields from a fresh settings object without touching the shared one.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using static BraraNor.Model.OpenIssueListSettings;
using BraraNor.Services;
using BraraNor.Model;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.View;

namespace BraraNor.ViewModel
{
    public class IssueConfigViewModel : BaseViewModel
    {
        /// <summary>
        /// Runs LoadSettings against the shared settings, so the page starts from whatever that
        /// object holds at this moment. Because LoadSettings reads SecondaryInspectorsEnabled, this
        /// also fixes that cached flag for the life of the instance.
        /// </summary>
        public IssueConfigViewModel()
        {
            LoadSettings(Settings);
        }

        /// <summary>
        /// Working copy of the two sort keys, held as the display text chosen in the sort popup;
        /// they become enum values only inside Save, through StringToEnum.
        /// </summary>
        string sortField1;
        string sortField2;
        /// <summary>
        /// Which issue states to list; Save refuses to go on when both are false.
        /// </summary>
        bool resolved;
        bool unResolved;
        /// <summary>
        /// Column visibility switches, each copied without checks onto the Display setting of the
        /// same name.
        /// </summary>
        bool displaySegment;
        bool displayDate;
        bool displayCompany;
        bool displayCategory;
        bool displaySubcategory;
        bool displayInspector;
        bool displayComments;
        bool displayIssueId;
        /// <summary>
        /// Stays null until SecondaryInspectorsEnabled is first read, then keeps the zone flag for
        /// the rest of the instance's life.
        /// </summary>
        bool? secondaryInspectorsEnabled;
        /// <summary>
        /// Each filter holds the display text of the chosen item, or null when the popup returned
        /// no item.
        /// </summary>
        string filterSeverity;
        string filterProject;
        string filterCompany;
        string filterContact;
        string filterCategory;
        string filterSubcategory;
        string filterInspector;
        string filterSecondaryInspector;
        /// <summary>
        /// The date bounds take part in Save's range check only when both enabled flags are true.
        /// </summary>
        bool fromDateEnabled;
        bool toDateEnabled;
        DateTime filterFromDate;
        DateTime filterToDate;

        /// <summary>
        /// Every read asks the label service again, so no label text is cached here; the severity
        /// label is requested with a null argument.
        /// </summary>
        public string SeverityText => LabelService.Instance.LabelSeverity(null);
        public string SegmentText => LabelService.Instance.LabelSegment();
        public string CategoryText => LabelService.Instance.LabelCategory();
        public string SubCategoryText => LabelService.Instance.LabelSubcategory();
        public string ProjectText => LabelService.Instance.LabelProject();
        public string CompanyText => LabelService.Instance.LabelContractor();
        public string ContactText => LabelService.Instance.LabelContact();
        public string InspectorText => LabelService.Instance.LabelInspector();
        public string SecondaryInspectorText => LabelService.Instance.LabelSecondaryInspector();

        /// <summary>
        /// The first read stores the zone flag in secondaryInspectorsEnabled through the assignment
        /// inside the null-coalescing expression, and later reads return that stored value. A
        /// change to the zone setting after construction is therefore not seen by this instance.
        /// </summary>
        public bool SecondaryInspectorsEnabled => secondaryInspectorsEnabled ?? (secondaryInspectorsEnabled = Utility.ZoneSettings.Instance.IsMultipleInspectorsEnabled).Value;

        /// <summary>
        /// Returns the service's shared settings object on every read. Save writes straight onto
        /// this object, so any other holder of it sees the new values at once, even before the
        /// provider persists them.
        /// </summary>
        public OpenIssueListSettings Settings { get { return OpenIssuesListSettingsService.Instance.Settings; } }

        public bool UnResolved
        {
            get
            {
                return this.unResolved;
            }
            set
            {
                // Only the assignment is conditional: NotifyPropertyChanged below runs on every
                // set, even when the value is unchanged. The other guarded setters in this class
                // have the same shape.
                if (this.unResolved != value)
                    this.unResolved = value;
                NotifyPropertyChanged("UnResolved");
            }
        }

        /// <summary>
        /// Copied to ShowResolvedIssues on save; together with UnResolved it forms a pair of which
        /// at least one must be true.
        /// </summary>
        public bool Resolved
        {
            get
            {
                return this.resolved;
            }
            set
            {
                if (this.resolved != value)
                    this.resolved = value;
                NotifyPropertyChanged("Resolved");

            }
        }

        /// <summary>
        /// Filled either from settings.SortField1 by LoadSettings or from the sort popup's item
        /// text.
        /// </summary>
        public string SortField1
        {
            get
            {
                return this.sortField1;
            }
            set
            {
                if (this.sortField1 != value)
                    this.sortField1 = value;
                NotifyPropertyChanged("SortField1");

            }
        }

        /// <summary>
        /// Second sort key, handled like SortField1 and stored in SortField2Type on save.
        /// </summary>
        public string SortField2
        {
            get
            {
                return this.sortField2;
            }
            set
            {
                if (this.sortField2 != value)
                    this.sortField2 = value;
                NotifyPropertyChanged("SortField2");

            }
        }

        public string FilterSeverity
        {
            get
            {
                return this.filterSeverity;
            }
            set
            {
                // Filter setters assign and notify without comparing values, so setting null or
                // the same text still raises a notification.
                this.filterSeverity = value;
                NotifyPropertyChanged("FilterSeverity");

            }
        }

        public string FilterProject
        {
            get
            {
                return this.filterProject;
            }
            set
            {
                this.filterProject = value;
                NotifyPropertyChanged("FilterProject");

            }
        }

        public string FilterCompany
        {
            get
            {
                return this.filterCompany;
            }
            set
            {
                this.filterCompany = value;
                NotifyPropertyChanged("FilterCompany");

            }
        }

        public string FilterContact
        {
            get
            {
                return this.filterContact;
            }
            set
            {
                this.filterContact = value;
                NotifyPropertyChanged("FilterContact");

            }
        }

        public string FilterCategory
        {
            get
            {
                return this.filterCategory;
            }
            set
            {
                this.filterCategory = value;
                NotifyPropertyChanged("FilterCategory");

            }
        }

        public string FilterSubcategory
        {
            get
            {
                return this.filterSubcategory;
            }
            set
            {
                this.filterSubcategory = value;
                NotifyPropertyChanged("FilterSubcategory");

            }
        }

        public string FilterInspector
        {
            get
            {
                return this.filterInspector;
            }
            set
            {
                this.filterInspector = value;
                NotifyPropertyChanged("FilterInspector");

            }
        }

        /// <summary>
        /// Can be edited even when secondary inspectors are disabled. In that case LoadSettings
        /// loads null and Save writes null, so the edited value never reaches the settings.
        /// </summary>
        public string FilterSecondaryInspector
        {
            get
            {
                return this.filterSecondaryInspector;
            }
            set
            {
                this.filterSecondaryInspector = value;
                NotifyPropertyChanged("FilterSecondaryInspector");

            }
        }

        /// <summary>
        /// When false, Save still copies FilterFromDate into the settings; only the range check is
        /// skipped.
        /// </summary>
        public bool FromDateEnabled
        {
            get
            {
                return this.fromDateEnabled;
            }
            set
            {
                if (this.fromDateEnabled != value)
                    this.fromDateEnabled = value;

                NotifyPropertyChanged("FromDateEnabled");
            }
        }

        public bool ToDateEnabled
        {
            get
            {
                return this.toDateEnabled;
            }
            set
            {
                if (this.toDateEnabled != value)
                    this.toDateEnabled = value;

                NotifyPropertyChanged("ToDateEnabled");
            }
        }

        /// <summary>
        /// Save compares it with FilterToDate through DateTime.CompareTo, which compares full
        /// values, time of day included.
        /// </summary>
        public DateTime FilterFromDate
        {
            get
            {
                return this.filterFromDate;
            }
            set
            {
                this.filterFromDate = value;
                NotifyPropertyChanged("FilterFromDate");

            }
        }

        public DateTime FilterToDate
        {
            get
            {
                return this.filterToDate;
            }
            set
            {
                this.filterToDate = value;
                NotifyPropertyChanged("FilterToDate");

            }
        }

        /// <summary>
        /// The Display flags only decide what is shown, and nothing in Save depends on them.
        /// </summary>
        public bool DisplaySegment
        {
            get { return this.displaySegment; }
            set
            {
                if (this.displaySegment != value)
                    this.displaySegment = value;
                NotifyPropertyChanged("DisplaySegment");
            }
        }

        public bool DisplayDate
        {
            get { return this.displayDate; }
            set
            {
                if (this.displayDate != value)
                    this.displayDate = value;
                NotifyPropertyChanged("DisplayDate");
            }
        }

        public bool DisplayCompany
        {
            get { return this.displayCompany; }
            set
            {
                if (this.displayCompany != value)
                    this.displayCompany = value;
                NotifyPropertyChanged("DisplayCompany");
            }
        }

        public bool DisplayIssueId
        {
            get { return this.displayIssueId; }
            set
            {
                if (this.displayIssueId != value)
                    this.displayIssueId = value;
                NotifyPropertyChanged("DisplayIssueId");
            }
        }

        public bool DisplayCategory
        {
            get { return this.displayCategory; }
            set
            {
                if (this.displayCategory != value)
                    this.displayCategory = value;
                NotifyPropertyChanged("DisplayCategory");
            }
        }

        public bool DisplaySubcategory
        {
            get { return this.displaySubcategory; }
            set
            {
                if (this.displaySubcategory != value)
                    this.displaySubcategory = value;
                NotifyPropertyChanged("DisplaySubcategory");
            }
        }

        public bool DisplayInspector
        {
            get { return this.displayInspector; }
            set
            {
                if (this.displayInspector != value)
                    this.displayInspector = value;
                NotifyPropertyChanged("DisplayInspector");
            }
        }

        public bool DisplayComments
        {
            get { return this.displayComments; }
            set
            {
                if (this.displayComments != value)
                    this.displayComments = value;
                NotifyPropertyChanged("DisplayComments");
            }
        }

        public ICommand SaveCommand => GetCommand(Save);
        /// <summary>
        /// Both checks run before any field is written, so a rejected save leaves the shared
        /// settings untouched. The page is popped only after the provider call returns, and the
        /// list refresh runs last.
        /// </summary>
        async Task Save()
        {
            // With neither issue state chosen, an alert whose text comes from the label service by
            // key is shown, and the method returns without saving.
            if (!Resolved && !UnResolved)
            {
                await NavigationDelegate.ShowAlert("Alert", LabelService.Instance.GetLabel("IssueConfigNoCheckboxError"), LabelService.Instance.GetLabel("Okay"));
                return;
            }

            // Reads the backing fields directly and compares only when both bounds are enabled;
            // with a single bound, any date passes.
            if (fromDateEnabled && toDateEnabled)
            {
                // A positive result means the start is later than the end. Example: a start at
                // noon and an end at 9:00 on the same day give a positive result and are rejected,
                // while equal values give 0 and pass.
                if (FilterFromDate.CompareTo(FilterToDate) > 0)
                {
                    await NavigationDelegate.ShowAlert("Alert", LabelService.Instance.GetLabel("IssueConfigDateFilterError"), LabelService.Instance.GetLabel("Okay"));
                    return;
                }
            }

            // Only the enum-typed sort fields are assigned here, whereas LoadSettings reads
            // settings.SortField1 and SortField2 back as strings.
            Settings.SortField1Type = OpenIssueListSettings.StringToEnum(SortField1);
            Settings.SortField2Type = OpenIssueListSettings.StringToEnum(SortField2);
            Settings.ShowResolvedIssues = Resolved;
            Settings.ShowUnresolvedIssues = UnResolved;
            Settings.FilterCategory = FilterCategory;
            Settings.FilterCompany = FilterCompany;
            Settings.FilterContact = FilterContact;
            Settings.FilterInspector = FilterInspector;
            // When secondary inspectors are disabled, the filter is written as null whatever the
            // field holds.
            Settings.FilterSecondaryInspector = SecondaryInspectorsEnabled ? FilterSecondaryInspector : null;
            Settings.FilterProject = FilterProject;
            Settings.FilterSeverity = FilterSeverity;
            Settings.FilterSubcategory = FilterSubcategory;
            Settings.DisplayIssueId = DisplayIssueId;
            Settings.DisplayCategory = DisplayCategory;
            Settings.DisplayComments = DisplayComments;
            Settings.DisplayCompany = DisplayCompany;
            Settings.DisplayDate = DisplayDate;
            Settings.DisplayInspector = DisplayInspector;
            Settings.DisplaySegment = DisplaySegment;
            Settings.DisplaySubcategory = DisplaySubcategory;

            // Dates and their enabled flags are copied as a set, so a bound that is switched off
            // keeps its date in the settings.
            Settings.ToDateEnabled = ToDateEnabled;
            Settings.FromDateEnabled = FromDateEnabled;
            Settings.FilterFromDate = FilterFromDate;
            Settings.FilterToDate = FilterToDate;

            // The provider comes from the service locator and is disposed by the using block right
            // after its Save returns. An exception here leaves the page open and skips the
            // refresh.
            using (IOpenIssueListSettingsProvider provider = ServiceLocator.Current.Get<IOpenIssueListSettingsProvider>())
                provider.Save(Settings);

            // The refresh below starts only after this pop has completed.
            await NavigationDelegate.PopAsync();

            // The null-conditional skips the refresh when the locator returns no open-issues list
            // view model.
            ViewModelLocator.Instance.Get<OpenIssuesListViewModel>()?.RefreshEntireList();
        }

        public ICommand ResetAllSettingsCommand
        {
            get
            {
                // Resets only the working copy to the defaults of a new settings object; the shared
                // settings change when Save runs, so leaving without saving discards the reset.
                return new Command(() =>
                {
                    LoadSettings(new OpenIssueListSettings());
                });
            }
        }

        public ICommand ChangeSortField1Command => GetCommand(ChangeSortField1);
        async Task ChangeSortField1()
        {
            // The sort popup is built without NullSelectEnabled, unlike the filter popups. Its
            // callback takes item.DisplayValue as the new key, and the explicit
            // NotifyPropertyChanged raises a second event on top of the setter's own.
            var vm = new SimpleItemSelectViewModel("IssueSort", SortField1,
                                                               "Sorting", action: (item) =>
                                                               {
                                                                   SortField1 = item.DisplayValue; NotifyPropertyChanged("SortField1");
                                                               },
                                                               sizeMode: PopupSizeMode.Full);

            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);

        }

        public ICommand ChangeSortField2Command => GetCommand(ChangeSortField2);
        async Task ChangeSortField2()
        {
            // Same flow as ChangeSortField1, writing into SortField2.
            var vm = new SimpleItemSelectViewModel("IssueSort", SortField2,
                                                               "Sorting", action: (item) =>
                                                               {
                                                                   SortField2 = item.DisplayValue; NotifyPropertyChanged("SortField2");
                                                               },
                                                               sizeMode: PopupSizeMode.Full);

            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        public ICommand ChangeSeverityCommand => GetCommand(ChangeSeverity);
        async Task ChangeSeverity()
        {
            // NullSelectEnabled lets the popup hand back null, which the callback turns into a
            // null filter; otherwise the item's display text becomes the filter. The popup title
            // is the severity label.
            var vm = new SimpleItemSelectViewModel("IssueFilterSeverity", FilterSeverity,
                                                               LabelService.Instance.LabelSeverity(null), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterSeverity = null; else FilterSeverity = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);

            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// Builds a new Command around ChangeProject on every read of the property, whereas the
        /// sort and severity commands are obtained through GetCommand.
        /// </summary>
        public ICommand ChangeProjectCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeProject();
                });
            }
        }

        async Task ChangeProject()
        {
            var vm = new SimpleItemSelectViewModel("IssueFilterProject", FilterProject,
                                                               LabelService.Instance.LabelProject(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterProject = null; else FilterProject = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);

            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);


        }

        public ICommand ChangeCompanyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeCompany();
                });
            }
        }
        async Task ChangeCompany()
        {
            // The company filter popup takes its title from the contractor label.
            var vm = new SimpleItemSelectViewModel("IssueFilterCompany", FilterCompany,
                                                               LabelService.Instance.LabelContractor(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterCompany = null; else FilterCompany = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);

            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        public ICommand ChangeContactCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeContact();
                });
            }
        }

        async Task ChangeContact()
        {
            var vm = new SimpleItemSelectViewModel("IssueFilterContact", FilterContact,
                                                               LabelService.Instance.LabelContact(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterContact = null; else FilterContact = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }


        public ICommand ChangeCategoryCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeCategory();
                });
            }
        }

        async Task ChangeCategory()
        {
            var vm = new SimpleItemSelectViewModel("IssueFilterCategory", FilterCategory,
                                                               LabelService.Instance.LabelCategory(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterCategory = null; else FilterCategory = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        public ICommand ChangeSubCategoryCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeSubCategory();
                });
            }
        }

        async Task ChangeSubCategory()
        {
            var vm = new SimpleItemSelectViewModel("IssueFilterSubcategory", FilterSubcategory,
                                                               LabelService.Instance.LabelSubcategory(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterSubcategory = null; else FilterSubcategory = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        public ICommand ChangeInspectorCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeInspector();
                });
            }
        }

        async Task ChangeInspector()
        {
            var vm = new SimpleItemSelectViewModel("IssueFilterInspector", FilterInspector,
                                                               LabelService.Instance.LabelInspector(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterInspector = null; else FilterInspector = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        public ICommand ChangeSecondaryInspectorCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await ChangeSecondaryInspector();
                });
            }
        }

        async Task ChangeSecondaryInspector()
        {
            // Can be opened even when secondary inspectors are disabled; a value picked then is
            // dropped by Save.
            var vm = new SimpleItemSelectViewModel("IssueFilterSecondaryInspector", FilterSecondaryInspector,
                                                               LabelService.Instance.LabelSecondaryInspector(), NullSelectEnabled: true,
                                                               action: (item) =>
                                                               {
                                                                   if (item == null) FilterSecondaryInspector = null; else FilterSecondaryInspector = item.DisplayValue;
                                                               },
                                                               sizeMode: PopupSizeMode.Full);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// Copies the given settings into the working fields: the shared ones at construction, the
        /// defaults after a reset. It must run through the property setters so the bound controls
        /// update.
        /// </summary>
        void LoadSettings(OpenIssueListSettings settings)
        {
            SortField1 = settings.SortField1;
            SortField2 = settings.SortField2;
            Resolved = settings.ShowResolvedIssues;
            UnResolved = settings.ShowUnresolvedIssues;
            FilterCategory = settings.FilterCategory;
            FilterCompany = settings.FilterCompany;
            FilterContact = settings.FilterContact;
            FilterInspector = settings.FilterInspector;
            // Loads null for the secondary inspector filter when the feature is disabled, matching
            // what Save writes in that case.
            FilterSecondaryInspector = SecondaryInspectorsEnabled ? settings.FilterSecondaryInspector : null;
            FilterProject = settings.FilterProject;
            FilterSeverity = settings.FilterSeverity;
            FilterSubcategory = settings.FilterSubcategory;
            DisplayCategory = settings.DisplayCategory;
            DisplayComments = settings.DisplayComments;
            DisplayCompany = settings.DisplayCompany;
            DisplayDate = settings.DisplayDate;
            DisplayInspector = settings.DisplayInspector;
            DisplaySegment = settings.DisplaySegment;
            DisplaySubcategory = settings.DisplaySubcategory;
            DisplayIssueId = settings.DisplayIssueId;
            ToDateEnabled = settings.ToDateEnabled;
            FromDateEnabled = settings.FromDateEnabled;
            FilterFromDate = settings.FilterFromDate;
            FilterToDate = settings.FilterToDate;
        }
    }
}
