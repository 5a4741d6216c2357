/*
 * Edits one safe or unsafe observation together with its unsafe and corrected details. The
 * constructor only records ids and reads a matching draft from StateService. LoadAsync must then
 * run to load the records, build every picker and subscribe FieldChanged. After that, each field
 * change calls Apply, which copies the pickers into the shared observation, unsafeDetails and
 * correctedDetails, and stores them as the draft. Save validates with MissingRequiredFields,
 * applies once more, writes every record, photo and custom value, then clears the state and
 * refreshes the caller and the inspection list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.Utility;
using BraraNor.ViewModel.CustomControls;
using BraraNor.ViewModel.Enumerations;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// One observation of a checklist category: contractor and contact, count, comments, photos
    /// and, for an unsafe one, severity, antecedents, action required, assignment, due date,
    /// recommendation and the correction. Every change is kept as a draft (StateService) until
    /// Save stores the observation or Cancel drops it, so unfinished work is offered again at the
    /// next start.
    /// </summary>
    public class ObservationDetailsViewModel : TitleBarViewModel
    {
        private readonly int inspectionId;
        private readonly int? observationId;
        private readonly ObservationListViewModel caller;
        /// <summary>
        /// Non-null only when the saved state matches this inspection and observation and holds an
        /// observation; LoadAsync then prefers it over the database.
        /// </summary>
        private readonly ObservationState draft;
        /// <summary>
        /// Taken from the state for a new observation; LoadAsync then replaces it with the loaded
        /// observation's category.
        /// </summary>
        private int categoryId;
        private int inspectionTypeId;
        private string inspectionTypeCode;
        private int projectId;
        /// <summary>
        /// Apply rewrites these three in place from the pickers; SaveDraft and Save both work from
        /// them.
        /// </summary>
        private Observation observation;
        private UnsafeDetails unsafeDetails;
        private CorrectedDetails correctedDetails;
        /// <summary>
        /// False until LoadAsync has built every picker; SaveDraft does nothing before then.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// With no observation id a new one is recorded, for the category of the state the
        /// checklist saved before opening the page, and the checklist's contractor.
        /// </summary>
        public ObservationDetailsViewModel(IServiceLocator serviceLocator, int inspectionId, ObservationType type, int? observationId,
            INavigationDelegate navigationDelegate, ObservationListViewModel caller) : base()
        {
            this.inspectionId = inspectionId;
            this.observationId = observationId;
            this.caller = caller;
            // Fixed for the page's lifetime and decides which pickers are visible, what is
            // validated and whether details are saved.
            IsUnsafe = type == ObservationType.Unsafe;
            NavigationDelegate = navigationDelegate;
            SubmitCommand = GetCommand(Save);

            // Read now: the inspections page clears the state once it has reopened this page.
            var state = StateService.Instance.GetObservationDetailsState();
            // A state for another inspection or observation is ignored, leaving categoryId at 0
            // and no draft. A matching state with no observation still supplies the category but
            // is not used as a draft.
            if (state != null && state.InspectionId == inspectionId && state.ObservationId == observationId)
            {
                categoryId = state.CategoryId;
                draft = state.Observation != null ? state : null;
            }
        }

        public bool IsUnsafe { get; }

        public bool Loaded
        {
            get { return loaded; }
            set
            {
                loaded = value;
                NotifyPropertyChanged("Loaded");
            }
        }

        public ValuePickerViewModel Contractor { get; private set; }
        public ValuePickerViewModel Contact { get; private set; }
        public EntryPickerViewModel Count { get; private set; }
        public CommentsPickerViewModel Comments { get; private set; }
        public ObservationPhotoPickerViewModel ObservationPhotoPickerViewModel { get; private set; }
        public ValuePickerViewModel Severity { get; private set; }
        public MultiValuePickerViewModel Antecedent { get; private set; }
        public ValuePickerViewModel ActionRequired { get; private set; }
        public ValuePickerViewModel AssignedTo { get; private set; }
        public ValuePickerViewModel AssignedToContact { get; private set; }
        public DateTimePickerViewModel DueDate { get; private set; }
        public CommentsPickerViewModel Recommendation { get; private set; }
        public CorrectedPickerViewModel CorrectedPickerViewModel { get; private set; }
        public ValuePickerViewModel CorrectedBy { get; private set; }
        public ValuePickerViewModel CorrectedByContact { get; private set; }
        public ValuePickerViewModel ActionTaken { get; private set; }
        public DateTimePickerViewModel CompletedDate { get; private set; }
        public CustomFieldTableViewModel CustomFieldTableViewModel { get; private set; }

        /// <summary>
        /// The unsafe details and the correction show only for an unsafe observation, the
        /// correction's fields only while it is marked corrected.
        /// </summary>
        public bool CorrectedVisible => IsUnsafe && CorrectedPickerViewModel != null && CorrectedPickerViewModel.IsCorrected;

        /// <summary>
        /// Fills the fields from the draft, the stored observation, or the defaults of a new one.
        /// </summary>
        public Task LoadAsync()
        {
            var zone = ZoneSettings.Instance;
            var labels = LabelService.Instance;
            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
            using (var correctedDb = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(true))
            {
                // Precedence is draft, then the stored row, then a new observation with count 1
                // for the checklist's contractor. A stored id that finds no row also falls through
                // to a new one.
                observation = draft?.Observation ?? (observationId.HasValue ? observationDb.SelectById(observationId.Value) : null)
                    ?? new Observation { InspectionIdFK = inspectionId, CategoryIdFK = categoryId, CompanyIdFK = ChecklistContractorId(), Count = 1 };
                var unsafeId = observationId.HasValue ? unsafeDb.SelectUnsafeDetailsIdByObservationId(observationId.Value) : null;
                // With a draft, its unsafe and corrected details are used as they are, even when
                // null, and neither is read from the database.
                unsafeDetails = draft != null ? draft.UnsafeDetails
                    : unsafeId.HasValue ? unsafeDb.SelectById(unsafeId.Value) : null;
                // Unsafe details with Id 0 are not stored yet, so no stored correction is looked
                // up for them.
                var correctedId = unsafeDetails != null && unsafeDetails.Id != 0 ? correctedDb.SelectCorrectedDetailsIdByUnsafeDetailsId(unsafeDetails.Id) : null;
                correctedDetails = draft != null ? draft.CorrectedDetails
                    : correctedId.HasValue ? correctedDb.SelectById(correctedId.Value) : null;
            }
            categoryId = observation.CategoryIdFK;
            // A missing unsafe record becomes an empty one with no antecedents, so the pickers
            // below can read its fields.
            unsafeDetails = unsafeDetails ?? new UnsafeDetails { AntecedentIds = new int[0] };

            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            using (var inspectionTypeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            using (var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                Title = categoryDb.SelectCategoryNameById(categoryId);
                inspectionTypeId = inspectionTypeDb.SelectInspectionTypeIdByCategoryId(categoryId);
                inspectionTypeCode = inspectionTypeDb.SelectById(inspectionTypeId)?.code;
                // projectId falls back to 0 when the inspection row is missing; it is passed to
                // the contractor and contact selection.
                projectId = inspectionDb.SelectById(inspectionId)?.ProjectIdFK ?? 0;
            }

            // Contractor and contact selection open the same ContractorSelectViewModel with both
            // pickers, differing only in mode. The contact picker is visible only when the zone
            // allows contact selection.
            Contractor = Picker(labels.LabelContractor(), CompanyName(observation.CompanyIdFK), observation.CompanyIdFK, true,
                () => ContractorSelectViewModel.Open(NavigationDelegate, ContractorSelectMode.CONTRACTOR_SELECT, projectId, inspectionId, Contractor, Contact));
            Contact = Picker(labels.LabelContact(), ContactName(observation.ContactIdFK), observation.ContactIdFK ?? 0, false,
                () => ContractorSelectViewModel.Open(NavigationDelegate, ContractorSelectMode.CONTACT_SELECT, projectId, inspectionId, Contractor, Contact), zone.IsAllowSelectContact);
            // The count is edited as text and parsed only during validation and in Apply.
            Count = new EntryPickerViewModel("Count", observation.Count.ToString(), true, true);
            Comments = new CommentsPickerViewModel(IsUnsafe ? labels.LabelObservationUnsafeComments(inspectionTypeCode) : labels.LabelObservationSafeComments(inspectionTypeCode),
                observation.Comments, IsUnsafe ? zone.IsCommentRequiredForUnsafe : zone.IsCommentRequiredForSafe, NavigationDelegate);

            // The correction starts marked when one exists, or for a brand-new observation with no
            // draft when the zone's default is corrected. A draft without a correction starts
            // unmarked.
            CorrectedPickerViewModel = new CorrectedPickerViewModel(inspectionTypeId, correctedDetails != null || (!observationId.HasValue && draft == null && zone.UnsafeCorrectedDefaultValue),
                CorrectedChanged, IsUnsafe);
            // The photo picker is built from the corrected picker and refreshed by
            // CorrectedChanged. LoadPhotos needs it to exist first.
            ObservationPhotoPickerViewModel = new ObservationPhotoPickerViewModel(CorrectedPickerViewModel, inspectionTypeId, NavigationDelegate);
            LoadPhotos();

            // Severity is required whatever the zone settings say. The unsafe-only pickers are
            // still built for a safe observation, only hidden, so validation and Apply can read
            // them.
            Severity = Picker(labels.LabelSeverity(inspectionTypeCode), DdLabel(unsafeDetails.severity_DataDictionaryValueIdFK), unsafeDetails.severity_DataDictionaryValueIdFK, true, PickSeverity, IsUnsafe);
            Antecedent = new MultiValuePickerViewModel(labels.LabelAntecedent(inspectionTypeCode), DdItems(unsafeDetails.AntecedentIds), zone.IsAntecedentRequired,
                GetCommand(PickAntecedents), IsUnsafe && zone.IsAntecedentEnabled);
            ActionRequired = DdPicker(labels.LabelActionRequired(inspectionTypeCode), unsafeDetails.actionRequired_DataDictionaryValueIdFK, zone.IsActionRequiredRequired, "SAFETY_ACTION_REQUIRED", IsUnsafe);
            AssignedTo = DdPicker(labels.LabelAssignedTo(inspectionTypeCode), unsafeDetails.assignedTo_DataDictionaryValueIdFK, zone.IsAssignedToRequired, "SAFETY_ASSIGNED_TO", IsUnsafe);
            AssignedToContact = Picker(labels.LabelAssignedTo(inspectionTypeCode) + " " + labels.LabelContact(), ContactName(unsafeDetails.assignedToContactId), unsafeDetails.assignedToContactId ?? 0, false,
                () => PickValue(AssignedToContact, "AllPossibleContacts", null, null), IsUnsafe);
            // A null due date shows today with the null option selected; Apply stores ticks only
            // when DueDate.HasValue.
            DueDate = new DateTimePickerViewModel
            {
                Label = labels.labelDueDate(),
                NullDateEnabled = true,
                NullDateSelected = unsafeDetails.DueDateTicksString == null,
                SelectedDate = unsafeDetails.DueDateTicksString == null ? DateTime.Today : unsafeDetails.dueDate,
                IsVisible = IsUnsafe
            };
            Recommendation = new CommentsPickerViewModel(labels.LabelObservationUnsafeRecommendation(inspectionTypeCode), unsafeDetails.recommendationComments,
                zone.IsRecommendationsRequired, NavigationDelegate) { IsVisible = IsUnsafe };

            // With no correction, an empty one feeds the pickers so their values start blank; it
            // is not kept unless Apply creates a correction.
            var corrected = correctedDetails ?? new CorrectedDetails();
            // The correction pickers are built visible; CorrectedChanged below hides them unless
            // the observation is unsafe and marked corrected.
            CorrectedBy = DdPicker(labels.LabelCorrectedBy(inspectionTypeCode), corrected.correctedBy_DataDictionaryValueIdFK, zone.IsCorrectedByRequired, "SAFETY_CORRECTED_BY", true);
            CorrectedByContact = Picker(labels.LabelCorrectedBy(inspectionTypeCode) + " " + labels.LabelContact(), ContactName(corrected.correctedByContactId), corrected.correctedByContactId ?? 0, false,
                () => PickValue(CorrectedByContact, "AllPossibleContacts", null, null));
            ActionTaken = DdPicker(labels.LabelActionTaken(inspectionTypeCode), corrected.actionTaken_DataDictionaryValueIdFK, zone.IsActionTakenRequired, "SAFETY_ACTION_TAKEN", true);
            // The completion date cannot be in the future.
            CompletedDate = new DateTimePickerViewModel
            {
                Label = labels.LabelCompletedDate(inspectionTypeCode),
                FutureDateAllowed = false,
                NullDateEnabled = true,
                NullDateSelected = corrected.ActionCompletedDateTicksString == null,
                SelectedDate = corrected.ActionCompletedDateTicksString == null ? DateTime.Today : corrected.actionCompletedDate
            };
            // Until CorrectedBy exists, CorrectedChanged returns at its null check, so it is
            // called once here to set the initial visibility.
            CorrectedChanged();
            CustomFieldTableViewModel = new CustomFieldTableViewModel(EntityType.Observation, inspectionTypeId, observationId ?? 0, NavigationDelegate) { Visible = true };
            // Custom fields not visible for this kind of observation are removed before display
            // and validation.
            CustomFieldTableViewModel.Fields.RemoveAll(f => !(IsUnsafe ? f.Field.visibleForUnsafe : f.Field.visibleForSafe));

            // Photos and custom fields are not in this list, so changing them alone writes no
            // draft.
            foreach (var field in new BaseViewModel[] { Contractor, Contact, Count, Comments, Severity, Antecedent, ActionRequired, AssignedTo, AssignedToContact,
                DueDate, Recommendation, CorrectedPickerViewModel, CorrectedBy, CorrectedByContact, ActionTaken, CompletedDate })
            {
                field.PropertyChanged += FieldChanged;
            }

            // An empty property name announces that every property changed, so bindings pick up
            // the newly built pickers.
            NotifyPropertyChanged(string.Empty);
            // Loaded must be true before SaveDraft, which returns early otherwise; the first draft
            // is written as soon as loading ends.
            Loaded = true;
            SaveDraft();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The labels of the fields that stop a save: required ones left empty, and a count that
        /// is not a whole number from 1 to the zone's maximum.
        /// </summary>
        public List<string> MissingRequiredFields()
        {
            var missing = new List<string>();
            void Need(bool ok, string label)
            {
                if (!ok)
                {
                    missing.Add(label);
                }
            }
            Need(Contractor.ValueId != 0, Contractor.Label);
            // With a zone maximum of 50, a count of " 0", "51" or "2.5" is listed with "(1 - 50)"
            // after its label, while " 3 " passes after trimming.
            Need(int.TryParse(Count.Value?.Trim(), out int count) && count >= 1 && count <= ZoneSettings.Instance.MaxObservationCount,
                $"{Count.Label} (1 - {ZoneSettings.Instance.MaxObservationCount})");
            // Optional comments always pass; required ones need a value.
            Need(!Comments.IsRequired || Comments.HasValue, Comments.Label);
            if (IsUnsafe)
            {
                // Severity needs a value even when the zone does not mark it required.
                Need(Severity.ValueId != 0, Severity.Label);
                // Antecedents are checked only when required and visible, and a null selection
                // counts as empty.
                Need(!Antecedent.IsRequired || !Antecedent.IsVisible || (Antecedent.SelectedItems?.Any() ?? false), Antecedent.Label);
                Need(!ActionRequired.IsRequired || ActionRequired.ValueId != 0, ActionRequired.Label);
                Need(!AssignedTo.IsRequired || AssignedTo.ValueId != 0, AssignedTo.Label);
                Need(!Recommendation.IsRequired || Recommendation.HasValue, Recommendation.Label);
                // Correction fields are checked only while the correction is marked.
                if (CorrectedPickerViewModel.IsCorrected)
                {
                    Need(!CorrectedBy.IsRequired || CorrectedBy.ValueId != 0, CorrectedBy.Label);
                    Need(!ActionTaken.IsRequired || ActionTaken.ValueId != 0, ActionTaken.Label);
                }
            }
            // A custom field needs a value when it is required in general or required for this
            // kind of observation.
            missing.AddRange(CustomFieldTableViewModel.Fields.Where(f => (f.Field.required || (IsUnsafe ? f.Field.requiredForUnsafe : f.Field.requiredForSafe)) && !f.HasValue)
                .Select(f => f.Label));
            return missing;
        }

        /// <summary>
        /// Asks for what is missing, or stores the observation with its details, drops the draft,
        /// refreshes the list and the checklist and closes the page.
        /// </summary>
        public async Task Save()
        {
            var missing = MissingRequiredFields();
            if (missing.Count > 0)
            {
                await NavigationDelegate.ShowAlert(LabelCodes.RequiredFields, LabelCodes.PleaseCompleteAllRequiredFields + "\n" + string.Join("\n", missing), LabelCodes.Okay);
                return;
            }
            // Applying again makes the saved objects hold exactly what just passed validation.
            Apply();

            using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
            using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
            using (var correctedDb = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(true))
            {
                // The returned id is kept, so a new observation has its id before the details
                // refer to it.
                observation.Id = observationDb.Save(observation);
                if (IsUnsafe)
                {
                    unsafeDetails.observationIdFK = observation.Id;
                    unsafeDetails.Id = unsafeDb.Save(unsafeDetails);
                    // The observation is saved a second time to record the unsafe details' id,
                    // which exists only after those are saved.
                    observation.UnsafeDetailsIdFK = unsafeDetails.Id;
                    observationDb.Save(observation);

                    // A correction takes the stored row's id when there is one. An unmarked
                    // correction, where Apply left correctedDetails null, deletes the stored row.
                    var storedCorrectedId = correctedDb.SelectCorrectedDetailsIdByUnsafeDetailsId(unsafeDetails.Id);
                    if (correctedDetails != null)
                    {
                        correctedDetails.Id = storedCorrectedId ?? correctedDetails.Id;
                        correctedDetails.unsafeDetailsIdFK = unsafeDetails.Id;
                        correctedDb.Save(correctedDetails);
                    }
                    else if (storedCorrectedId.HasValue)
                    {
                        correctedDb.DeleteById(storedCorrectedId.Value);
                    }
                }
            }
            // Photos are saved after the observation because they are stored under its id.
            SavePhotos();
            using (var valueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            {
                // Custom values are rewritten: all stored ones for the observation are deleted and
                // every non-null value on the page is saved again.
                valueDb.DeleteByObservationId(observation.Id);
                foreach (var value in CustomFieldTableViewModel.Fields.Select(f => f.ToValue(EntityType.Observation, observation.Id)).Where(v => v != null))
                {
                    valueDb.Save(value);
                }
            }
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(categoryId);
            }

            // The draft is cleared only after everything is stored, so an exception thrown earlier
            // leaves it for the next start.
            StateService.Instance.ClearState();
            if (caller != null)
            {
                // The caller's list is reloaded with the saved id before the page closes.
                await caller.LoadAsync(observation.Id);
            }
            DispatcherService.Instance.OnInspectionListChanged(this, EventArgs.Empty);
            await NavigationDelegate.PopModalAsync(true);
        }

        /// <summary>
        /// Cancel leaves nothing to resume.
        /// </summary>
        protected override async Task DiscardChanges()
        {
            StateService.Instance.ClearState();
            await base.DiscardChanges();
        }

        private void FieldChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the corrected picker affects CorrectedVisible, so only its changes raise that
            // property.
            if (sender == CorrectedPickerViewModel)
            {
                NotifyPropertyChanged("CorrectedVisible");
            }
            SaveDraft();
        }

        /// <summary>
        /// Keeps what is on the page as the observation to offer again after a restart.
        /// </summary>
        private void SaveDraft()
        {
            if (!Loaded)
            {
                return;
            }
            // The state receives the shared objects exactly as Apply has just updated them.
            Apply();
            StateService.Instance.SetObservationDetailsState(new ObservationState
            {
                InspectionId = inspectionId,
                CategoryId = categoryId,
                ObservationId = observationId,
                Safe = !IsUnsafe,
                Observation = observation,
                UnsafeDetails = unsafeDetails,
                CorrectedDetails = correctedDetails
            });
        }

        /// <summary>
        /// Copies the fields into the observation and its details (the correction only while
        /// marked corrected).
        /// </summary>
        private void Apply()
        {
            observation.CompanyIdFK = Contractor.ValueId;
            // An empty picker value of 0 is stored as null; NullIfZero applies the same rule to
            // the optional unsafe and correction ids below.
            observation.ContactIdFK = Contact.ValueId != 0 ? Contact.ValueId : (int?)null;
            // Unparsable text becomes 0, which MissingRequiredFields rejects before any save.
            observation.Count = int.TryParse(Count.Value?.Trim(), out int count) ? count : 0;
            observation.Comments = Comments.Value;
            // A safe observation leaves its unsafe and corrected details untouched.
            if (!IsUnsafe)
            {
                return;
            }
            unsafeDetails.severity_DataDictionaryValueIdFK = Severity.ValueId;
            // A null antecedent selection is stored as an empty array.
            unsafeDetails.AntecedentIds = (Antecedent.SelectedItems ?? new MultiSelectItem[0]).Select(i => i.Id).ToArray();
            unsafeDetails.actionRequired_DataDictionaryValueIdFK = NullIfZero(ActionRequired.ValueId);
            unsafeDetails.assignedTo_DataDictionaryValueIdFK = NullIfZero(AssignedTo.ValueId);
            unsafeDetails.assignedToContactId = NullIfZero(AssignedToContact.ValueId);
            unsafeDetails.DueDateTicksString = DueDate.HasValue ? DueDate.SelectedDateTime.Ticks.ToString() : null;
            unsafeDetails.recommendationComments = Recommendation.Value;
            // Unmarking the correction drops it, so Save deletes any stored correction and the
            // draft keeps none.
            if (!CorrectedPickerViewModel.IsCorrected)
            {
                correctedDetails = null;
                return;
            }
            // An existing correction is updated in place and keeps its id.
            correctedDetails = correctedDetails ?? new CorrectedDetails();
            correctedDetails.correctedBy_DataDictionaryValueIdFK = NullIfZero(CorrectedBy.ValueId);
            correctedDetails.correctedByContactId = NullIfZero(CorrectedByContact.ValueId);
            correctedDetails.actionTaken_DataDictionaryValueIdFK = NullIfZero(ActionTaken.ValueId);
            correctedDetails.ActionCompletedDateTicksString = CompletedDate.HasValue ? CompletedDate.SelectedDateTime.Ticks.ToString() : null;
        }

        private void CorrectedChanged()
        {
            // Returns while the correction pickers are still unbuilt during LoadAsync.
            if (CorrectedBy == null)
            {
                return;
            }
            var corrected = CorrectedVisible;
            CorrectedBy.IsVisible = corrected;
            // The corrected-by contact also needs the zone to enable contact assignment for unsafe
            // observations.
            CorrectedByContact.IsVisible = corrected && ZoneSettings.Instance.IsUnsafeObservationContactAssignEnabled;
            ActionTaken.IsVisible = corrected;
            CompletedDate.IsVisible = corrected;
            // The photo picker is refreshed as well; SavePhotos keeps the corrected photo only
            // while CorrectedVisible holds.
            ObservationPhotoPickerViewModel.Update();
        }

        /// <summary>
        /// The contractor chosen on the inspection's checklist, which a new observation is
        /// recorded for.
        /// </summary>
        private int ChecklistContractorId()
        {
            // Returns 0 when no checklist view model exists or it belongs to another inspection,
            // so the contractor stays empty until one is picked.
            var checklist = ViewModelLocator.Instance.HasViewModel<CheckListViewModel>() ? ViewModelLocator.Instance.Get<CheckListViewModel>() : null;
            return checklist != null && checklist.InspectionId == inspectionId ? checklist.Contractor.ValueId : 0;
        }

        private ValuePickerViewModel Picker(string label, string value, int valueId, bool required, Func<Task> pick, bool visible = true)
        {
            return new ValuePickerViewModel(label, value, valueId, required, GetCommand(pick), visible);
        }

        private ValuePickerViewModel DdPicker(string label, int? valueId, bool required, string categoryCode, bool visible)
        {
            ValuePickerViewModel picker = null;
            // picker is declared before the call so the lambda captures the variable and reads the
            // finished picker when the command runs.
            picker = Picker(label, DdLabel(valueId ?? 0), valueId ?? 0, required, () => PickValue(picker, "DDValue", categoryCode, inspectionTypeCode), visible);
            return picker;
        }

        private async Task PickValue(ValuePickerViewModel picker, string itemType, string parentItemId, string secondaryItemId)
        {
            // A null choice sets the id to 0 and clears the shown value.
            Action<MultiSelectItem> chosen = item =>
            {
                // The id first: the draft is kept when the shown value changes.
                picker.ValueId = item?.Id ?? 0;
                picker.Value = item?.DisplayValue;
            };
            // A contact is shown by its full name.
            var vm = itemType.EndsWith("Contacts")
                ? new ContactItemSelectViewModel(itemType, picker.ValueId.ToString(), picker.Label, parentItemId, !picker.IsRequired, chosen, secondaryItemId)
                : new SimpleItemSelectViewModel(itemType, picker.ValueId.ToString(), picker.Label, parentItemId, !picker.IsRequired, chosen, secondaryItemId);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// A life-threat severity asks to confirm when the zone enables it (SeverityItemSelectViewModel).
        /// </summary>
        private async Task PickSeverity()
        {
            // A null choice clears the severity.
            var vm = new SeverityItemSelectViewModel(ServiceLocator.Current, Severity.ValueId.ToString(), Severity.Label, false,
                item =>
                {
                    Severity.ValueId = item?.Id ?? 0;
                    Severity.Value = item?.DisplayValue;
                }, inspectionTypeCode);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        private async Task PickAntecedents()
        {
            // Without multi-select a single-choice popup is shown, and its choice becomes an array
            // of one item, or an empty array when cleared.
            if (!ZoneSettings.Instance.IsAntecedentMultiSelectEnabled)
            {
                var single = Antecedent.SelectedItems?.FirstOrDefault();
                var one = new SimpleItemSelectViewModel("DDValue", single?.Id.ToString(), Antecedent.Label, "SAFETY_ANTECEDENT", !Antecedent.IsRequired,
                    item => Antecedent.SelectedItems = item == null ? new MultiSelectItem[0] : new[] { item }, inspectionTypeCode);
                await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", one, NavigationDelegate);
                return;
            }
            // The multi-select popup starts from the current selection and replaces it wholesale.
            var vm = new MultiItemSelectViewModel("DDValue", Antecedent.SelectedItems, Antecedent.Label, "SAFETY_ANTECEDENT", false,
                items => Antecedent.SelectedItems = items, inspectionTypeCode);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.MultiItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// The stored photos of an observation being edited. A photo taken before a restart is not
        /// in the draft: it lives only on the page until Save.
        /// </summary>
        private void LoadPhotos()
        {
            // A new observation has no stored photos to load.
            if (!observationId.HasValue)
            {
                return;
            }
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                ObservationPhotoPickerViewModel.LoadPhotos(photoDb.SelectByObservationId(observationId.Value).ToList());
            }
        }

        /// <summary>
        /// The photos on the page replace the stored ones: a new, replaced or annotated photo is
        /// stored, and a stored photo no longer on the page is deleted with its files.
        /// </summary>
        private void SavePhotos()
        {
            // A corrected photo is kept only while the correction is visible; otherwise it is left
            // out, and a stored corrected photo is deleted below.
            var photos = new[] { ObservationPhotoPickerViewModel.ObservedPhoto, CorrectedVisible ? ObservationPhotoPickerViewModel.CorrectedPhoto : null }.Where(p => p != null).ToList();
            // Only photos with no id and with preview bytes are stored; a photo that already has
            // an id is left as it is.
            foreach (var photo in photos.Where(p => !p.Id.HasValue && p.PreviewBytes != null))
            {
                photo.Store(observation.Id, Photo.PhotoEntityType.OBSERVATION, "observation_");
            }
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                // ToList reads every stored row before any is deleted, and a stored photo whose id
                // is on neither kept photo is removed.
                foreach (var stored in photoDb.SelectByObservationId(observation.Id).Where(s => !photos.Any(p => p.Id == s.Id)).ToList())
                {
                    // The photo's files are deleted before its row.
                    ServiceLocator.Current.Get<IStorageService>().DeletePhotoFilesForPhoto(stored);
                    photoDb.DeleteById(stored.Id);
                }
            }
        }

        private static int? NullIfZero(int id)
        {
            return id != 0 ? id : (int?)null;
        }

        private static string DdLabel(int id)
        {
            using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Id 0 means no value and returns null without a lookup.
                return id != 0 ? db.SelectById(id)?.Label : null;
            }
        }

        private static MultiSelectItem[] DdItems(int[] ids)
        {
            using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Ids whose row is missing are dropped, and null ids give an empty array.
                return (ids ?? new int[0]).Select(id => db.SelectById(id)).Where(v => v != null).Select(v => new MultiSelectItem(v.Id, v.Label)).ToArray();
            }
        }

        private static string CompanyName(int id)
        {
            using (var db = ServiceLocator.Current.Get<ICompanyProvider>(true))
            {
                // Id 0 means no contractor and gives null without a lookup.
                return id != 0 ? db.SelectById(id)?.Name : null;
            }
        }

        private static string ContactName(int? id)
        {
            using (var db = ServiceLocator.Current.Get<IContactProvider>(true))
            {
                // A null id gives null; a missing row also gives null.
                return id.HasValue ? db.SelectById(id.Value)?.FullName : null;
            }
        }
    }
}
