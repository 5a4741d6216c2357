/*
 * Presents one inspection's checklist as expandable groups of category rows and records
 * observations against them. The constructor reads the inspection and wires every command;
 * InitializeAsync must then run to load the observations, choose an inspection type and build the
 * groups through ShowCategories. The fields qrCodeGroupId and shownParentCategoryId decide what
 * ShowCategories builds, and every path that changes them calls ShowCategories afterwards. Rows
 * are cached in groupItems so a group can be collapsed to empty and refilled, and RefreshTotals
 * recomputes each group's counts from Observations for the chosen contractor. Changes made
 * elsewhere arrive through DispatcherService's inspection list event, which this instance also
 * raises after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.Utility;
using BraraNor.ViewModel.CustomControls;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The checklist of one inspection: the categories of the chosen inspection type as groups
    /// (or a scanned QR category group, or the category a search found) with their subcategories,
    /// where Safe adds safe observations for the chosen contractor and Unsafe opens a new unsafe
    /// observation. Finished checks the inspection's custom fields and shows the quality summary.
    /// </summary>
    public class CheckListViewModel : BaseViewModel
    {
        /// <summary>
        /// Captures the digits after "groupId=" anywhere in the scanned text. ScanQR falls back to
        /// parsing the whole trimmed text when this does not match, so "a?groupId=12&amp;b" gives
        /// 12 and " 57 " gives 57.
        /// </summary>
        private static readonly Regex QrGroupId = new Regex(@"groupId=(\d+)");

        /// <summary>
        /// Rows of every built group, keyed by group ID. SetOpen refills a group from here, so each
        /// group in ChecklistGroupCollection must have an entry; ShowCategories clears and rebuilds
        /// it on every build.
        /// </summary>
        private readonly Dictionary<int, CheckListItemViewModel[]> groupItems = new Dictionary<int, CheckListItemViewModel[]>();
        /// <summary>
        /// Read once from the inspection and used to scope the segment and contractor pickers.
        /// </summary>
        private readonly int projectId;
        /// <summary>
        /// Set from the constructor argument or by a scan; while set, ShowCategories tries to show
        /// that group first.
        /// </summary>
        private int? qrCodeGroupId;
        /// <summary>
        /// Set by a category search so that ShowCategories builds only this parent category;
        /// cleared whenever a QR group or another inspection type is chosen.
        /// </summary>
        private int? shownParentCategoryId;
        private bool loading;
        private bool canResetCategoryList;
        private bool hasCustomFields;
        private CustomFieldTableViewModel customFieldTableViewModel;

        /// <summary>
        /// Performs synchronous database reads. The inspection ID must name a stored inspection,
        /// because its project ID is read from it directly.
        /// </summary>
        public CheckListViewModel(int inspectionId, int? qrCodeGroupId = null)
        {
            InspectionId = inspectionId;
            this.qrCodeGroupId = qrCodeGroupId;
            var labels = LabelService.Instance;
            var settings = ZoneSettings.Instance;

            Inspection inspection;
            using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                inspection = db.SelectById(inspectionId);
            }
            projectId = inspection.ProjectIdFK;
            using (var db = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
            {
                // QR scanning is offered only when at least one category group is stored.
                QrEnabled = db.SelectAll().Any();
            }

            // The inspection type starts empty with ID 0 until InitializeAsync or a pick sets it.
            InspectionType = new ValuePickerViewModel(labels.LabelInspectionType(), null, 0, true, GetCommand(PickInspectionType));
            // The segment counts as required only when the zone settings both enable and require
            // segments. The last argument follows whether segments are enabled at all.
            Segment = new ValuePickerViewModel(labels.LabelSegment(), inspection.Segment?.name, inspection.ProjectSegmentIdFK ?? 0,
                settings.SegmentsEnabled && settings.IsSegmentRequired, GetCommand(PickSegment), settings.SegmentsEnabled);
            Contractor = new ValuePickerViewModel(labels.LabelContractor(), null, 0, true, GetCommand(PickContractor));
            ValidationLabel = $"Select a {labels.LabelContractor()} to start recording observations.";

            ScanQRCommand = GetCommand(ScanQR);
            EditInspection = GetCommand(async () =>
                await NavigationDelegate.PushAsync("BraraNor.View.InspectionDetailsPage", new InspectionDetailsViewModel(NavigationDelegate, InspectionId)));
            CheckListHelp = GetCommand(async () =>
                await NavigationDelegate.PushPopupAsync("BraraNor.View.ChecklistHelpPage", new ChecklistHelpViewModel(), NavigationDelegate));
            CategorySearchClicked = GetCommand(async () =>
                await NavigationDelegate.PushPopupAsync("BraraNor.View.CategorySearchPage",
                    new CategorySearchViewModel(InspectionId, InspectionType.ValueId, ShowFoundCategory), NavigationDelegate));
            FinishInspection = GetCommand(Finish);
            // Toggles the custom field table, which exists only after SetInspectionType has run
            // once.
            CustomDataHeaderClicked = GetCommand(() =>
            {
                CustomFieldTableViewModel.Visible = !CustomFieldTableViewModel.Visible;
                return Task.CompletedTask;
            });
            CategoryClicked = GetCommand<CheckListGroup>(ToggleGroup);
            SelectedCategory = GetCommand<CheckListItemViewModel>(OpenObservations);
            // A tap adds a single safe observation, while a long press asks for the count first.
            AddSafe = GetCommand<CheckListItemViewModel>(item => AddSafeObservations(item, 1));
            AddSafeLong = GetCommand<CheckListItemViewModel>(AskSafeCount);
            AddUnSafe = GetCommand<CheckListItemViewModel>(OpenUnsafeObservation);

            // Registering makes this the checklist that ViewModelLocator returns.
            // OnInspectionChanged compares against it to stop listening once another checklist
            // replaces this one.
            ViewModelLocator.Instance.Register(this);
            DispatcherService.Instance.InspectionListChangeEvent += OnInspectionChanged;
        }

        #region Properties

        public int InspectionId { get; }

        /// <summary>
        /// QrCode while the list shows a scanned category group, else InspectionType.
        /// </summary>
        public ChecklistMode Mode => qrCodeGroupId.HasValue ? ChecklistMode.QrCode : ChecklistMode.InspectionType;

        public ObservableRangeCollection<CheckListGroup> ChecklistGroupCollection { get; } = new ObservableRangeCollection<CheckListGroup>();

        /// <summary>
        /// The inspection's observations, which the groups total.
        /// </summary>
        public List<ChecklistObservationViewModel> Observations { get; private set; } = new List<ChecklistObservationViewModel>();

        public ValuePickerViewModel InspectionType { get; }

        public ValuePickerViewModel Segment { get; }

        /// <summary>
        /// The contractor the observations are recorded for; the totals count only theirs.
        /// </summary>
        public ValuePickerViewModel Contractor { get; }

        /// <summary>
        /// The inspection type picker spans the segment's column when there are no segments.
        /// </summary>
        public int InsSpan => Segment.IsVisible ? 1 : 2;

        public bool QrEnabled { get; }

        public bool Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                NotifyPropertyChanged("Loading");
            }
        }

        /// <summary>
        /// Replaced whenever the inspection type changes; the header label is notified too, because
        /// it names the type.
        /// </summary>
        public CustomFieldTableViewModel CustomFieldTableViewModel
        {
            get { return customFieldTableViewModel; }
            private set
            {
                customFieldTableViewModel = value;
                NotifyPropertyChanged("CustomFieldTableViewModel");
                NotifyPropertyChanged("CustomDataHeaderLabel");
            }
        }

        public bool HasCustomFields
        {
            get { return hasCustomFields; }
            private set
            {
                hasCustomFields = value;
                NotifyPropertyChanged("HasCustomFields");
            }
        }

        public string CustomDataHeaderLabel => $"{InspectionType.Value} {LabelService.Instance.LabelInspection()} Fields";

        public string ValidationLabel { get; }

        /// <summary>
        /// The hint to choose a contractor shows until one is chosen.
        /// </summary>
        public bool InitialMessageVisible => !Contractor.HasValue;

        public string ResetCategoryText => "Show all " + LabelService.Instance.LabelCategory().ToLower() + " groups";

        /// <summary>
        /// True while the list shows a QR group or a searched category instead of the whole
        /// inspection type.
        /// </summary>
        public bool CanResetCategoryList
        {
            get { return canResetCategoryList; }
            private set
            {
                canResetCategoryList = value;
                NotifyPropertyChanged("CanResetCategoryList");
            }
        }

        #endregion

        #region Commands

        public ICommand ScanQRCommand { get; }

        public ICommand EditInspection { get; }

        public ICommand CheckListHelp { get; }

        public ICommand CategorySearchClicked { get; }

        public ICommand FinishInspection { get; }

        public ICommand CustomDataHeaderClicked { get; }

        public ICommand CategoryClicked { get; }

        public ICommand SelectedCategory { get; }

        public ICommand AddSafe { get; }

        public ICommand AddSafeLong { get; }

        public ICommand AddUnSafe { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the observations and shows the checklist of the inspection type last observed in
        /// this inspection, else of the first type that has categories.
        /// </summary>
        public Task InitializeAsync(object parameter)
        {
            // Loading is set and cleared within the same synchronous call, since nothing here is
            // awaited.
            Loading = true;
            // Observations load before the groups are built, so the totals ShowCategories computes
            // already include them.
            LoadObservations();
            InspectionType type;
            // Passed as concrete providers because the type lookup below takes them as arguments.
            using (var observationDb = (DataProvider.ObservationProvider)ServiceLocator.Current.Get<IObservationProvider>(true))
            using (var categoryDb = (DataProvider.CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true))
            using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            {
                // The first type found among this inspection's observations wins; failing that,
                // the first type in the service's order that has parent categories. With neither,
                // the picker stays at ID 0 and no custom field table is created.
                type = typeDb.SelectInspectionTypesByInspectionId(InspectionId, observationDb, categoryDb).FirstOrDefault()
                    ?? InspectionTypeService.Instance.GetOrderedInspectionTypeList().FirstOrDefault(t => categoryDb.AnyParentCategoriesExistForInspectionType(t.Id));
            }
            if (type != null)
            {
                SetInspectionType(type.Id, type.label);
            }
            ShowCategories();
            Loading = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Leaves the QR group or the searched category for all categories of the inspection type.
        /// </summary>
        public void ResetCategoryList()
        {
            // Posted to the main thread, as ShowCategories replaces the bound group collection.
            Device.BeginInvokeOnMainThread(() =>
            {
                qrCodeGroupId = null;
                shownParentCategoryId = null;
                ShowCategories();
            });
        }

        /// <summary>
        /// An observation of the inspection was deleted elsewhere: the totals drop it.
        /// </summary>
        public void DeleteObservation(int observationId)
        {
            // Removes every entry with that ID. An unknown ID leaves the list unchanged and only
            // recalculates the totals.
            Observations.RemoveAll(o => o.ObservationId == observationId);
            RefreshTotals();
        }

        #endregion

        #region Private Methods

        private void LoadObservations()
        {
            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
            {
                // Each observation is filed under its category's parent, or under its own category
                // when it has no parent or the category is missing. For example, category 7 with
                // parent 3 falls in group 3. It counts as safe when it has no unsafe details, and
                // ToList runs these lookups while the providers are still open.
                Observations = observationDb.SelectByInspectionId(InspectionId).ToArray()
                    .Select(o => new ChecklistObservationViewModel(o.Id, categoryDb.SelectById(o.CategoryIdFK)?.ParentId ?? o.CategoryIdFK, o.CategoryIdFK,
                        o.ContactIdFK, o.CompanyIdFK, o.Count, !unsafeDb.SelectUnsafeDetailsIdByObservationId(o.Id).HasValue))
                    .ToList();
            }
        }

        /// <summary>
        /// Observations saved elsewhere (an observation's details, the inspection's header) show
        /// in the totals and the header. A checklist that is no longer the current one stops
        /// listening.
        /// </summary>
        private void OnInspectionChanged(object sender, EventArgs e)
        {
            // Only the checklist that ViewModelLocator currently holds reacts; an older one
            // unsubscribes on the first event it receives after being replaced.
            if (ViewModelLocator.Instance.Get<CheckListViewModel>() != this)
            {
                DispatcherService.Instance.InspectionListChangeEvent -= OnInspectionChanged;
                return;
            }
            // Events this instance raised itself, after adding safe observations, are skipped
            // because Observations already holds those entries.
            if (sender == this)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                // Observations are reloaded from the database rather than patched in place, then
                // the totals are recomputed.
                LoadObservations();
                RefreshTotals();
                using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
                {
                    // The segment may have changed in the inspection's details; a missing
                    // inspection or segment clears the picker to ID 0.
                    var segment = db.SelectById(InspectionId)?.Segment;
                    Segment.ValueId = segment?.Id ?? 0;
                    Segment.Value = segment?.name;
                }
            });
        }

        private void SetInspectionType(int id, string label)
        {
            InspectionType.ValueId = id;
            InspectionType.Value = label;
            // The previous table saves its answers before being replaced, so switching types keeps
            // what was entered for the old type.
            CustomFieldTableViewModel?.Save();
            CustomFieldTableViewModel = new CustomFieldTableViewModel(EntityType.Inspection, id, InspectionId, NavigationDelegate);
            HasCustomFields = CustomFieldTableViewModel.Fields.Count > 0;
        }

        /// <summary>
        /// Builds the groups: the scanned QR group, or the searched parent category, open; else
        /// every parent category of the inspection type, closed.
        /// </summary>
        private void ShowCategories()
        {
            var groups = new List<CheckListGroup>();
            // Cleared first so that cached rows from the previous build never reach SetOpen.
            groupItems.Clear();
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                CategoryGroup qrGroup = null;
                if (qrCodeGroupId.HasValue)
                {
                    using (var groupDb = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
                    {
                        qrGroup = groupDb.SelectById(qrCodeGroupId.Value);
                    }
                }
                // A QR ID whose group is no longer stored falls through to the inspection type
                // list below.
                if (qrGroup != null)
                {
                    // Missing category IDs are dropped. Each row's parent is its category's
                    // parent, or the category itself when it has none, and rows keep the group's
                    // stored order.
                    var items = categoryDb.SelectById(qrGroup.CategoryIds ?? new int[0]).Where(c => c != null)
                        .Select(c => new CheckListItemViewModel(c.Id, c.ParentId ?? c.Id, c.Label)).ToArray();
                    groups.Add(NewGroup(qrGroup.Id, qrGroup.GroupName, items, true));
                }
                else
                {
                    // A searched parent that no longer exists becomes a null entry, which the
                    // filter drops, leaving no groups.
                    var parents = shownParentCategoryId.HasValue
                        ? new[] { categoryDb.SelectById(shownParentCategoryId.Value) }
                        : categoryDb.SelectParentCategoriesByInspectionType(InspectionType.ValueId).ToArray();
                    foreach (var parent in parents.Where(p => p != null))
                    {
                        // Subcategories are ordered by DisplayOrder. A searched group starts open,
                        // while the groups of a full type list start closed.
                        var items = categoryDb.SelectSubcategoryForParentId(parent.Id).OrderBy(c => c.DisplayOrder)
                            .Select(c => new CheckListItemViewModel(c.Id, parent.Id, c.Label)).ToArray();
                        groups.Add(NewGroup(parent.Id, parent.Label, items, shownParentCategoryId.HasValue));
                    }
                }
            }
            ChecklistGroupCollection.ReplaceRange(groups);
            // The reset link shows whenever a QR ID or a searched parent is set.
            CanResetCategoryList = qrCodeGroupId.HasValue || shownParentCategoryId.HasValue;
            // Totals run after the replace so that they reach the new groups.
            RefreshTotals();
        }

        private CheckListGroup NewGroup(int id, string name, CheckListItemViewModel[] items, bool open)
        {
            var group = new CheckListGroup(id, true) { Name = name };
            // The rows are cached before SetOpen, which reads them back by the group's ID.
            groupItems[id] = items;
            SetOpen(group, open);
            return group;
        }

        private void SetOpen(CheckListGroup group, bool open)
        {
            // An open group holds its rows and a closed one is empty; ToggleGroup reads that count
            // as the open state.
            group.Clear();
            if (open)
            {
                group.AddRange(groupItems[group.ID]);
            }
            group.AccordianImage = open ? Converters.BoolToImageConvertor.Expanded : Converters.BoolToImageConvertor.Collapsed;
        }

        private Task ToggleGroup(CheckListGroup group)
        {
            if (group != null)
            {
                // An empty group opens and a filled one closes. A group whose cached row list is
                // empty therefore stays empty and shows as expanded after each tap.
                SetOpen(group, group.Count == 0);
                RefreshTotals();
            }
            return Task.CompletedTask;
        }

        private void RefreshTotals()
        {
            // A QR list is totalled in QrCode mode and every other list, including a searched one,
            // in Observation mode. Without a contractor, null is passed as the contractor.
            var mode = qrCodeGroupId.HasValue ? ChecklistMode.QrCode : ChecklistMode.Observation;
            int? contractorId = Contractor.HasValue ? Contractor.ValueId : (int?)null;
            foreach (var group in ChecklistGroupCollection)
            {
                group.RefreshTotals(mode, null, contractorId);
            }
        }

        /// <summary>
        /// Observations are recorded for a contractor; without one the user is told to choose it.
        /// </summary>
        private async Task<bool> ContractorChosen()
        {
            if (Contractor.HasValue)
            {
                return true;
            }
            await NavigationDelegate.ShowAlert(LabelCodes.RequiredFields, ValidationLabel, LabelCodes.Okay);
            return false;
        }

        /// <summary>
        /// Stores one safe observation of the row seen count times.
        /// </summary>
        private async Task AddSafeObservations(CheckListItemViewModel item, int count)
        {
            if (item == null || !await ContractorChosen())
            {
                return;
            }
            // No contact is set, matching the null contact given to the local entry below.
            var observation = new Observation
            {
                CategoryIdFK = item.Id,
                InspectionIdFK = InspectionId,
                CompanyIdFK = Contractor.ValueId,
                Count = count,
            };
            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            {
                // Save returns the new ID, which is kept so that DeleteObservation can find this
                // entry later.
                observation.Id = observationDb.Save(observation);
            }
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(item.Id);
            }
            // Added locally rather than reloaded from the database. item.ParentId files it under
            // its row's group, and true marks it as safe.
            Observations.Add(new ChecklistObservationViewModel(observation.Id, item.ParentId, item.Id, null, observation.CompanyIdFK, count, true));
            RefreshTotals();
            // Passing this instance as the sender lets its own handler skip the event while other
            // listeners refresh.
            DispatcherService.Instance.OnInspectionListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// A long press on Safe asks how many were seen, from 1 to the zone's maximum.
        /// </summary>
        private async Task AskSafeCount(CheckListItemViewModel item)
        {
            if (item == null || !await ContractorChosen())
            {
                return;
            }
            // The zone setting bounds the count; with a maximum of 10, " 3 " adds 3, while "0",
            // "11" or "x" show the invalid value alert.
            int max = ZoneSettings.Instance.MaxObservationCount;
            // Input is limited to four characters on a numeric keyboard.
            string answer = await Application.Current.MainPage.DisplayPromptAsync(LabelService.Instance.LabelSafe(null),
                $"How many safe observations of {item.Label}? (1 to {max})", LabelCodes.Okay, LabelCodes.Cancel, "1", 4, Keyboard.Numeric);
            // A null answer means the prompt was cancelled, and nothing is added.
            if (answer == null)
            {
                return;
            }
            if (!int.TryParse(answer.Trim(), out int count) || count < 1 || count > max)
            {
                await ShowAlert(LabelCodes.InvalidValue);
                return;
            }
            await AddSafeObservations(item, count);
        }

        private async Task OpenUnsafeObservation(CheckListItemViewModel item)
        {
            if (item == null || !await ContractorChosen())
            {
                return;
            }
            // The row is flagged for as long as the navigation lasts and is cleared in finally,
            // even when the navigation throws.
            item.ProcessingUnsafe = true;
            try
            {
                // The category travels in this state; the view model created below receives the
                // inspection ID but no category.
                StateService.Instance.SetObservationDetailsState(new ObservationState { InspectionId = InspectionId, CategoryId = item.Id });
                await NavigationDelegate.PushModalAsync("BraraNor.View.ObservationDetailsPage",
                    new ObservationDetailsViewModel(ServiceLocator.Current, InspectionId, Enumerations.ObservationType.Unsafe, null, NavigationDelegate, null), true, false);
            }
            finally
            {
                item.ProcessingUnsafe = false;
            }
        }

        /// <summary>
        /// A row with observations lists them (those of the chosen contractor).
        /// </summary>
        private async Task OpenObservations(CheckListItemViewModel item)
        {
            // Taps on rows whose EditVisible is false do nothing.
            if (item == null || !item.EditVisible)
            {
                return;
            }
            await NavigationDelegate.PushAsync("BraraNor.View.ObservationListPage",
                new ObservationListViewModel(InspectionId, item.Id, Contractor.HasValue ? Contractor.ValueId : (int?)null, null));
        }

        private async Task PickInspectionType()
        {
            // Choosing a type leaves any QR group or searched category and rebuilds the full list
            // for the new type.
            var vm = new InspectionTypeSelectViewModel(InspectionType.ValueId, item =>
            {
                qrCodeGroupId = null;
                shownParentCategoryId = null;
                SetInspectionType(item.Id, item.DisplayValue);
                ShowCategories();
            });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.InspectionTypeSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// The segment belongs to the inspection, which is saved with the choice.
        /// </summary>
        private async Task PickSegment()
        {
            // Clearing the choice is allowed only when the segment is not required; a null item
            // stores no segment on the inspection.
            var vm = new SimpleItemSelectViewModel("Segment", Segment.ValueId.ToString(), Segment.Label, projectId.ToString(), NullSelectEnabled: !Segment.IsRequired,
                action: item =>
                {
                    Segment.Value = item?.DisplayValue;
                    Segment.ValueId = item?.Id ?? 0;
                    using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
                    {
                        // The inspection is read fresh and saved at once, so this checklist holds
                        // no pending segment change.
                        var inspection = db.SelectById(InspectionId);
                        inspection.ProjectSegmentIdFK = item == null ? (int?)null : item.Id;
                        db.Save(inspection);
                    }
                });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// After a choice, the hint's visibility and the totals are refreshed, because both depend
        /// on the contractor.
        /// </summary>
        private Task PickContractor() => ContractorSelectViewModel.Open(NavigationDelegate, ContractorSelectMode.CONTRACTOR_SELECT, projectId, InspectionId, Contractor, null, () =>
        {
            NotifyPropertyChanged("InitialMessageVisible");
            RefreshTotals();
        });

        /// <summary>
        /// The search's choice shows alone and open: a parent category, or the parent of a
        /// subcategory, switching to its inspection type when that differs.
        /// </summary>
        private void ShowFoundCategory(CategorySearchResultListItemViewModel found)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The search popup is closed before the list changes.
                await NavigationDelegate.PopPopupAsync();
                // A parent category has no ParentId, so its own ID is used; a subcategory 12 under
                // parent 4 shows group 4.
                int parentId = found.ParentId ?? found.CategoryID;
                using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
                using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                {
                    // The parent category must be stored, since its inspection type is read from
                    // it directly.
                    var type = typeDb.SelectById(categoryDb.SelectById(parentId).InspectionTypeIdFK);
                    if (type != null && type.Id != InspectionType.ValueId)
                    {
                        SetInspectionType(type.Id, type.label);
                    }
                }
                qrCodeGroupId = null;
                shownParentCategoryId = parentId;
                ShowCategories();
            });
        }

        /// <summary>
        /// Scans a QR code naming a category group ("…groupId=1436", or the bare number) and shows
        /// that group.
        /// </summary>
        private async Task ScanQR()
        {
            var scanner = ServiceLocator.Current.Get<IQrScanService>(false);
            // The scanner is initialized before each scan.
            scanner.InitializeScanner();
            string text = await scanner.Scan();
            // An empty or cancelled scan does nothing.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            var match = QrGroupId.Match(text);
            if (!int.TryParse(match.Success ? match.Groups[1].Value : text.Trim(), out int groupId))
            {
                await ShowAlert("This QR code does not name a " + LabelService.Instance.LabelCategory().ToLower() + " group.");
                return;
            }
            using (var db = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
            {
                // The ID is checked here so that only IDs of stored groups are set for
                // ShowCategories.
                if (db.SelectById(groupId) == null)
                {
                    await ShowAlert("No " + LabelService.Instance.LabelCategory().ToLower() + " group has this QR code.");
                    return;
                }
            }
            qrCodeGroupId = groupId;
            shownParentCategoryId = null;
            ShowCategories();
        }

        /// <summary>
        /// Required custom fields must be answered; the answers are saved and the quality summary
        /// shown.
        /// </summary>
        private async Task Finish()
        {
            // Without a custom field table, nothing counts as missing and nothing is saved.
            var missing = CustomFieldTableViewModel?.MissingRequiredFields() ?? new string[0];
            if (missing.Length > 0)
            {
                // The table is opened so that the missing fields are in view while the alert lists
                // their names.
                CustomFieldTableViewModel.Visible = true;
                await NavigationDelegate.ShowAlert(LabelCodes.RequiredFields,
                    LabelCodes.PleaseCompleteAllRequiredFields + Environment.NewLine + string.Join(Environment.NewLine, missing), LabelCodes.Okay);
                return;
            }
            CustomFieldTableViewModel?.Save();
            // The quality summary opens only after the answers have been saved.
            await NavigationDelegate.PushAsync("BraraNor.View.InspectionQualityPage", new InspectionQualityViewModel(InspectionId));
        }

        #endregion
    }
}
