/*
 * Edits one incident. When an id is given, the constructor loads the incident and its photos, then
 * builds a picker or entry for every field, prefilled from the incident or empty for a new one,
 * plus the incident custom fields and the tab toggles. Dictionary-backed fields open a select
 * popup over their category, and the contractor and contact pickers depend on the chosen project.
 * Save runs Validate, copies every picker into the incident and stores it to get its id. It then
 * stores the custom fields and new photos under that id, raises the incident-list event and
 * navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.ViewModel.CustomControls;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// A new or stored incident: the general and supplemental tabs, with the zone's incident custom
    /// fields. Save checks the required fields and stores it for the next sync; Cancel leaves it.
    /// </summary>
    public class IncidentDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Null for a new incident; Save then creates one.
        /// </summary>
        private readonly Incident incident;
        /// <summary>
        /// The general tab starts open and the supplemental tab closed.
        /// </summary>
        private bool generalTabExtended = true;
        private bool supplimentalTabExtended;
        /// <summary>
        /// Replaced wholesale by the gallery's callback; entries without an Id are photos not yet
        /// stored.
        /// </summary>
        private List<PhotoViewModel> photos = new List<PhotoViewModel>();

        public IncidentDetailsViewModel(INavigationDelegate navDelegate, int? incidentId = null)
        {
            NavigationDelegate = navDelegate;
            var labels = LabelService.Instance;
            if (incidentId.HasValue)
            {
                using (var db = ServiceLocator.Current.Get<IIncidentProvider>(true))
                {
                    incident = db.SelectById(incidentId.Value);
                }
                using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
                {
                    // Each preview comes from the photo folder by the full-resolution file's path.
                    photos = photoDb.SelectByEntityTypeAndId(Photo.PhotoEntityType.INCIDENT, incidentId.Value).Select(p => new PhotoViewModel
                    {
                        Id = p.Id,
                        FileNameFullRes = p.imageFullResLocalPath,
                        PreviewBytes = ServiceLocator.Current.Get<IStorageService>().GetFromPhotoFolder(p.imageFullResLocalPath),
                    }).ToList();
                }
            }
            // An id that loads nothing also leaves incident null, so that case is treated as a new
            // incident.
            IsNew = incident == null;
            var project = incident?.Project;
            var contractor = incident?.Contractor;
            var contact = incident?.Contact;

            HeaderLabel = (IsNew ? "New " : "Edit ") + labels.LabelIncident();
            CaseNumber = new EntryPickerViewModel(labels.LabelIncidentCaseNumber(), incident?.CaseNumber, false, true);
            // Project and contractor are required and contact is optional; each picker's id is 0
            // when nothing is chosen.
            Project = new ValuePickerViewModel(labels.LabelIncidentProject(), project?.title, project?.Id ?? 0, true, GetCommand(PickProject));
            Contractor = new ValuePickerViewModel(labels.LabelIncidentContractor(), contractor?.Name, contractor?.Id ?? 0, true, GetCommand(PickContractor));
            Contact = new ValuePickerViewModel(labels.LabelIncidentContact(), contact?.FullName, contact?.Id ?? 0, false, GetCommand(PickContact));
            // A new incident starts at the current time; a stored one keeps its recorded date.
            IncidentDateTime = DateTimePickerViewModel.PastDateTime(labels.LabelIncidentDate(), IsNew ? DateTime.Now : incident.IncidentDate);
            StatusCode = DictionaryPicker(labels.LabelIncidentStatusCode(), "INCIDENT_STATUS", incident?.StatusCode, true);
            // Incident type and the supplemental injury type and body-part fields each allow
            // several values.
            IncidentType = DictionaryMultiPicker(labels.LabelIncidentType(), "INCIDENT_TYPE", incident?.IncidentTypeCode);
            OSHAInjuryType = DictionaryPicker(labels.LabelIncidentOSHAType(), "INCIDENT_OSHA_INJURY_TYPE", incident?.OSHAType, false);
            ContactJobTitle = new EntryPickerViewModel(labels.LabelIncidentJobTitle(), incident?.ContactJobTitle, false, true);
            Description = new CommentsPickerViewModel(labels.LabelIncidentDescription(), incident?.Description, false, navDelegate);

            InsuranceType = DictionaryPicker(labels.LabelIncidentInsuranceType(), "INCIDENT_INSURANCE_TYPE", incident?.InsuranceTypeCode, false);
            InjuryCause = DictionaryPicker(labels.LabelIncidentInjuryCause(), "INCIDENT_CAUSE_OF_INJURY", incident?.InjuryCauseCode, false);
            SeriousOutCome = DictionaryPicker(labels.LabelIncidentMostSeriousOutcome(), "MOST_SERIOUS_OUTCOME", incident?.MostSeriousOutcome, false);
            InjuryType = DictionaryMultiPicker(labels.LabelIncidentInjuryType(), "INCIDENT_INJURY_TYPE", incident?.InjuryTypeCode);
            BodyPartsAffected = DictionaryMultiPicker(labels.LabelIncidentBodyPartsAffected(), "INCIDENT_BODY_PART_AFFECTED", incident?.BodyPartAffectedCode);
            InjuryDescription = new CommentsPickerViewModel(labels.LabelIncidentInjuryDescription(), incident?.InjuryDescription, false, navDelegate);
            IncidentLocation = new EntryPickerViewModel(labels.LabelIncidentLocation(), incident?.IncidentLocation, false, true);
            LostTime = new EntryPickerViewModel(labels.LabelIncidentLostTimeInHours(), incident?.LostTimeInHoursValue, false, true);
            DaysAway = new EntryPickerViewModel(labels.LabelIncidentNumberOfDaysAway(), incident?.NumberDaysAwayValue, false, true);
            JobTransfer = incident?.JobTransfer ?? false;
            NoFDays = new EntryPickerViewModel(labels.LabelIncidentNoOfDays(), incident?.NumberDaysTransferValue, false, true);
            // A new incident has no id yet, so the table is built for entity 0 and
            // SaveCustomFields stores its answers under the real id after saving. The section is
            // shown only when any fields were found.
            CustomFieldTableViewModel = new CustomFieldTableViewModel(EntityType.Incident, 0, incident?.Id ?? 0, navDelegate);
            CustomFieldTableViewModel.Visible = CustomFieldTableViewModel.Fields.Count > 0;

            // The toggles are synchronous, so they return a completed task to fit the
            // Task-returning delegate the command takes.
            GeneralHeaderClicked = GetCommand(() => { GeneralTabExtended = !GeneralTabExtended; return Task.CompletedTask; });
            SupplimentalHeaderClicked = GetCommand(() => { SupplimentalTabExtended = !SupplimentalTabExtended; return Task.CompletedTask; });
            // The gallery gets the current list and hands back the edited one, which replaces
            // photos and refreshes the count label; nothing is stored until Save.
            AttachmentsHeaderClicked = GetCommand(() => NavigationDelegate.PushAsync("BraraNor.View.ImageGalleryPage", new ImageGalleryViewModel(photos, images =>
            {
                photos = images;
                NotifyPropertyChanged(nameof(AttachmentsMessageLabel));
            })));
            SaveIncident = GetCommand(Save);
            CancelIncident = GetCommand(async () => await NavigationDelegate.PopAsync());
        }

        public bool IsNew { get; }

        public string HeaderLabel { get; }

        public string AttachmentsTabLabel => "Attachments";

        /// <summary>
        /// For example, 0 photos give "0 Photos", 1 gives "1 Photo" and 3 give "3 Photos".
        /// </summary>
        public string AttachmentsMessageLabel => photos.Count == 1 ? "1 Photo" : photos.Count + " Photos";

        public ICommand AttachmentsHeaderClicked { get; }

        public string GeneralTabLabel => LabelService.Instance.LabelIncidentGeneralHeader();

        public string SupplimentalTablabel => LabelService.Instance.LabelIncidentSuppHeader();

        public bool GeneralTabExtended
        {
            get => generalTabExtended;
            set
            {
                generalTabExtended = value;
                NotifyPropertyChanged("GeneralTabExtended");
            }
        }

        public bool SupplimentalTabExtended
        {
            get => supplimentalTabExtended;
            set
            {
                supplimentalTabExtended = value;
                NotifyPropertyChanged("SupplimentalTabExtended");
            }
        }

        public ICommand GeneralHeaderClicked { get; }

        public ICommand SupplimentalHeaderClicked { get; }

        public EntryPickerViewModel CaseNumber { get; }

        public ValuePickerViewModel Project { get; }

        public ValuePickerViewModel Contractor { get; }

        public ValuePickerViewModel Contact { get; }

        public DateTimePickerViewModel IncidentDateTime { get; }

        public ValuePickerViewModel StatusCode { get; }

        public MultiValuePickerViewModel IncidentType { get; }

        public ValuePickerViewModel OSHAInjuryType { get; }

        public EntryPickerViewModel ContactJobTitle { get; }

        public CommentsPickerViewModel Description { get; }

        public ValuePickerViewModel InsuranceType { get; }

        public ValuePickerViewModel InjuryCause { get; }

        public ValuePickerViewModel SeriousOutCome { get; }

        public MultiValuePickerViewModel InjuryType { get; }

        public MultiValuePickerViewModel BodyPartsAffected { get; }

        public CommentsPickerViewModel InjuryDescription { get; }

        public EntryPickerViewModel IncidentLocation { get; }

        public EntryPickerViewModel LostTime { get; }

        public EntryPickerViewModel DaysAway { get; }

        public bool JobTransfer { get; set; }

        public EntryPickerViewModel NoFDays { get; }

        public CustomFieldTableViewModel CustomFieldTableViewModel { get; }

        public string SaveIncidentLabel => "Save";

        public string CancelIncidentLabel => LabelCodes.Cancel;

        public ICommand SaveIncident { get; }

        public ICommand CancelIncident { get; }

        /// <summary>
        /// What keeps the incident from being saved: the required fields left empty (custom ones
        /// included), else a count that is not a whole number. Null when it can be saved.
        /// </summary>
        public string Validate()
        {
            // Required checks come first. If any field is missing, only those labels are reported,
            // one per line under the general message, and the number check is skipped.
            var missing = new List<string>();
            if (!Project.HasValue) missing.Add(Project.Label);
            if (!Contractor.HasValue) missing.Add(Contractor.Label);
            if (!StatusCode.HasValue) missing.Add(StatusCode.Label);
            missing.AddRange(CustomFieldTableViewModel.MissingRequiredFields());
            if (missing.Count > 0)
            {
                return LabelCodes.PleaseCompleteAllRequiredFields + Environment.NewLine + string.Join(Environment.NewLine, missing);
            }
            // Only the first bad count is reported. Blank counts pass and are stored as null, and
            // surrounding spaces are ignored, so "12" passes while "1.5" or "ten" fails.
            var notNumber = new[] { LostTime, DaysAway, NoFDays }.FirstOrDefault(n => !string.IsNullOrWhiteSpace(n.Value) && !int.TryParse(n.Value.Trim(), out _));
            return notNumber == null ? null : notNumber.Label + ": a whole number is expected.";
        }

        private async Task Save()
        {
            // Validate must pass before anything is copied, because IntOrNull parses the counts
            // without checking them.
            var error = Validate();
            if (error != null)
            {
                await NavigationDelegate.ShowAlert(LabelCodes.RequiredFields, error, LabelCodes.Okay);
                return;
            }

            // A stored incident is updated in place; otherwise a fresh one is filled.
            var saved = incident ?? new Incident();
            saved.CaseNumber = CaseNumber.Value;
            saved.ProjectIdFK = Project.ValueId;
            saved.ContractorIdFK = Contractor.ValueId;
            // A contact id of 0 means none was chosen and is stored as null.
            saved.ContactIdFK = Contact.ValueId != 0 ? Contact.ValueId : (int?)null;
            saved.IncidentDate = IncidentDateTime.SelectedDateTime;
            saved.StatusCodeFK = StatusCode.ValueId;
            saved.IncidentTypeCodeFK = Ids(IncidentType);
            saved.OSHATypeFK = IdOrNull(OSHAInjuryType);
            saved.ContactJobTitle = ContactJobTitle.Value;
            saved.Description = Description.Value;
            saved.InsuranceTypeFK = IdOrNull(InsuranceType);
            saved.InjuryCauseFK = IdOrNull(InjuryCause);
            saved.MostSeriousOutcomeFK = IdOrNull(SeriousOutCome);
            saved.InjuryTypeCodeFK = Ids(InjuryType);
            saved.BodyPartAffectedCodeFK = Ids(BodyPartsAffected);
            saved.InjuryDescription = InjuryDescription.Value;
            saved.IncidentLocation = IncidentLocation.Value;
            saved.LostTimeInHours = IntOrNull(LostTime);
            saved.NumberDaysAway = IntOrNull(DaysAway);
            saved.JobTransfer = JobTransfer;
            saved.NumberDaysTransfer = IntOrNull(NoFDays);
            saved.IsOSHAVisible = true;
            using (var db = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                // Saving returns the id, which a new incident gets only here; the custom fields
                // and photos below need it.
                saved.Id = db.Save(saved);
            }
            SaveCustomFields(saved.Id);
            // Only photos without an Id are new; those already stored are left as they are.
            foreach (var photo in photos.Where(p => !p.Id.HasValue))
            {
                photo.Store(saved.Id, Photo.PhotoEntityType.INCIDENT, "incident_");
            }
            // Raised after the incident, its fields and its photos are stored, and before the
            // screen is closed.
            DispatcherService.Instance.OnIncidentListChanged(this, EventArgs.Empty);
            await NavigationDelegate.PopAsync();
        }

        /// <summary>
        /// A stored incident replaces its answers; a new one gets its id only now, so its answers
        /// are stored under that id.
        /// </summary>
        private void SaveCustomFields(int incidentId)
        {
            // For a stored incident the table already holds its id, so the table's own Save
            // replaces the old values.
            if (!IsNew)
            {
                CustomFieldTableViewModel.Save();
                return;
            }
            using (var valueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            {
                // A new incident has no stored values to delete, so answers are only added.
                foreach (var field in CustomFieldTableViewModel.Fields)
                {
                    var value = field.ToValue(EntityType.Incident, incidentId);
                    if (value != null)
                    {
                        valueDb.Save(value);
                    }
                }
            }
        }

        /// <summary>
        /// A dictionary picker with id 0 means nothing was chosen and becomes null.
        /// </summary>
        private static int? IdOrNull(ValuePickerViewModel picker) => picker.ValueId != 0 ? picker.ValueId : (int?)null;

        /// <summary>
        /// A null selection gives an empty list, never null.
        /// </summary>
        private static List<int> Ids(MultiValuePickerViewModel picker) => (picker.SelectedItems ?? new MultiSelectItem[0]).Select(i => i.Id).ToList();

        /// <summary>
        /// Blank gives null; otherwise the trimmed text is parsed, so " 8 " gives 8.
        /// </summary>
        private static int? IntOrNull(EntryPickerViewModel entry) => string.IsNullOrWhiteSpace(entry.Value) ? (int?)null : int.Parse(entry.Value.Trim());

        private ValuePickerViewModel DictionaryPicker(string label, string category, DataDictionaryValue value, bool required)
        {
            // Declared before it is built so the command's lambda can capture it. The lambda reads
            // picker only when tapped, by which time it is assigned.
            ValuePickerViewModel picker = null;
            picker = new ValuePickerViewModel(label, value?.Label, value?.Id ?? 0, required, GetCommand(() => Pick("DDValue", picker, category)));
            return picker;
        }

        private MultiValuePickerViewModel DictionaryMultiPicker(string label, string category, List<DataDictionaryValue> values)
        {
            MultiValuePickerViewModel picker = null;
            // A missing stored list starts the picker with no items.
            picker = new MultiValuePickerViewModel(label, values?.Select(v => new MultiSelectItem(v.Id, v.Label)).ToArray() ?? new MultiSelectItem[0], false,
                GetCommand(async () =>
                {
                    // The popup starts from the current selection, and its callback replaces the
                    // whole selection.
                    var vm = new MultiItemSelectViewModel("DDValue", picker.SelectedItems, label, category, multiaction: items => picker.SelectedItems = items);
                    await NavigationDelegate.PushPopupAsync("BraraNor.View.MultiItemSelectPage", vm, NavigationDelegate);
                }));
            return picker;
        }

        /// <summary>
        /// Contractors and contacts are picked within the project, so choosing a project clears
        /// both.
        /// </summary>
        private Task PickProject() => Pick("Project", Project, null, _ =>
        {
            Contractor.Value = null;
            Contractor.ValueId = 0;
            Contact.Value = null;
            Contact.ValueId = 0;
        });

        /// <summary>
        /// Contractor and contact selection share one screen and differ only by mode; both get the
        /// project's id and both pickers.
        /// </summary>
        private Task PickContractor() => ContractorSelectViewModel.Open(NavigationDelegate, ContractorSelectMode.CONTRACTOR_SELECT, Project.ValueId, null, Contractor, Contact);

        private Task PickContact() => ContractorSelectViewModel.Open(NavigationDelegate, ContractorSelectMode.CONTACT_SELECT, Project.ValueId, null, Contractor, Contact);
    }
}
