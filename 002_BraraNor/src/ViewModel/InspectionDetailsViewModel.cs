/*
 * Edits the header of one inspection, new or loaded by id. The constructor fills pickers for
 * project, segment, inspectors, date, location, email options and comments, taking defaults and
 * which fields are shown or required from ZoneSettings. The project choice drives the rest:
 * segment and inspector lists are opened with the project's id, and choosing a project updates the
 * region and clears the segment. SaveInspection runs Validate, copies the pickers into the
 * inspection, stores it and raises the inspection-list event. A new inspection then opens its
 * checklist, limited to the scanned QR group if one was given, while an edited one navigates back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Strings.enUS;
using BraraNor.Utility;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The inspection header: a new inspection (for a scanned QR category group when one is given)
    /// or an existing one. Save checks the fields, stores the inspection and starts its checklist;
    /// Cancel leaves it unchanged.
    /// </summary>
    public class InspectionDetailsViewModel : BaseViewModel
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        private readonly Inspection inspection;
        private string region;

        public InspectionDetailsViewModel(INavigationDelegate navDelegate, int? inspectionId = null, int? qrCodeGroupId = null)
        {
            NavigationDelegate = navDelegate;
            QrCodeGroupId = qrCodeGroupId;
            var settings = ZoneSettings.Instance;
            var labels = LabelService.Instance;

            if (inspectionId.HasValue)
            {
                using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
                {
                    inspection = db.SelectById(inspectionId.Value);
                }
            }
            // An id that loads nothing is treated as a new inspection.
            IsNew = inspection == null;

            // A new inspection defaults the inspector to the signed-in user's contact, which may
            // be null; the picker then starts empty and Validate reports it.
            Contact inspector = IsNew ? CurrentUserContact() : inspection.Inspector;
            var project = IsNew ? null : inspection.Project;
            var segment = IsNew ? null : inspection.Segment;

            InspectionTitle = IsNew ? labels.LabelStartNewInspection() : labels.LabelEditInspection();
            if (qrCodeGroupId.HasValue)
            {
                using (var db = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
                {
                    // A scanned group's name replaces the title; a group id that finds nothing
                    // keeps the default title.
                    InspectionTitle = db.SelectById(qrCodeGroupId.Value)?.GroupName ?? InspectionTitle;
                }
            }

            Project = new ValuePickerViewModel(labels.LabelProject(), project?.title, project?.Id ?? 0, true, GetCommand(PickProject));
            Region = project?.region;
            // The segment is required only when segments are both enabled and set as required.
            Segment = new ValuePickerViewModel(labels.LabelSegment(), segment?.name, segment?.Id ?? 0, settings.SegmentsEnabled && settings.IsSegmentRequired,
                GetCommand(PickSegment), settings.SegmentsEnabled);
            Inspector = new ValuePickerViewModel(labels.LabelInspector(), inspector?.FullName, inspector?.Id ?? 0, true, GetCommand(PickInspector));
            // The same rule applies to secondary inspectors: they are required only when multiple
            // inspectors are enabled and required, and a new inspection starts with none.
            SecondaryInspector = new MultiValuePickerViewModel(labels.LabelSecondaryInspector(),
                IsNew ? new MultiSelectItem[0] : inspection.SecondaryInspectors.Select(c => c.ToMultiSelectItem(false)).ToArray(),
                settings.IsMultipleInspectorsEnabled && settings.IsSecondaryInspectorRequired, GetCommand(PickSecondaryInspectors), settings.IsMultipleInspectorsEnabled);

            // A new inspection starts at the current time; a stored one keeps its own.
            InspectionDateTime = DateTimePickerViewModel.PastDateTime(labels.LabelDateTime(), IsNew ? DateTime.Now : inspection.DateTime);

            ShowGeoLocationFields = settings.IsGeoLocationEnabled;
            // Latitude and longitude are required only when geolocation is on and its fields are
            // required, and they are hidden when it is off.
            Latitude = new EntryPickerViewModel(labels.LabelLatitude(), inspection?.Latitude, ShowGeoLocationFields && settings.IsGeoLocationFieldsRequired, ShowGeoLocationFields);
            Longitude = new EntryPickerViewModel(labels.LabelLongitude(), inspection?.Longitude, ShowGeoLocationFields && settings.IsGeoLocationFieldsRequired, ShowGeoLocationFields);

            // A new inspection takes the zone's default for emailing the report; a stored one
            // keeps its own choice.
            EmailReport = IsNew ? settings.InspectionEmailContractorDefault : inspection.EmailReport;
            // Each recipient is checked trimmed against EmailPattern; null is rejected.
            AdditionalEmailRecipients = new ObjectListViewModel<string>("Additional Email Recipients", "Email address",
                email => email != null && EmailPattern.IsMatch(email.Trim()), inspection?.AdditionalEmailRecipients, navDelegate);

            InspectionReviewComments = new CommentsPickerViewModel(labels.LabelInspectionReviewed((string)null), inspection?.ReviewedWith, false, navDelegate);
            InspectionComments = new CommentsPickerViewModel(labels.LabelInspectionComments(null), inspection?.Comments, settings.IsCommentRequiredForInspection, navDelegate);

            SaveInspectionButtonText = IsNew ? labels.LabelStartNewInspection() : "Save";
            SaveInspectionCommand = GetCommand(SaveInspection);
            CancelInspection = GetCommand(async () => await NavigationDelegate.PopAsync());
        }

        public bool IsNew { get; }

        /// <summary>
        /// The QR category group the inspection's checklist is limited to, if it was started by a scan.
        /// </summary>
        public int? QrCodeGroupId { get; }

        public string InspectionTitle { get; }

        public ValuePickerViewModel Project { get; }

        public string RegionLabel => LabelService.Instance.LabelRegion();

        /// <summary>
        /// Setting Region also notifies ShowRegion, which is derived from it.
        /// </summary>
        public string Region
        {
            get => region;
            private set
            {
                region = value;
                NotifyPropertyChanged("Region");
                NotifyPropertyChanged("ShowRegion");
            }
        }

        public bool ShowRegion => !string.IsNullOrEmpty(Region);

        public ValuePickerViewModel Segment { get; }

        public ValuePickerViewModel Inspector { get; }

        public MultiValuePickerViewModel SecondaryInspector { get; }

        public DateTimePickerViewModel InspectionDateTime { get; }

        public bool ShowGeoLocationFields { get; }

        public string GeoLocationButtonText => LabelService.Instance.LabelGeoLocationButtonText();

        public EntryPickerViewModel Latitude { get; }

        public EntryPickerViewModel Longitude { get; }

        public string EmailReportLabel => LabelService.Instance.LabelInspectionEmail();

        public bool EmailReport { get; set; }

        public bool IsExternalInspectionReportEnabled => ZoneSettings.Instance.IsExternalInspectionReportEnabled;

        public ObjectListViewModel<string> AdditionalEmailRecipients { get; }

        public CommentsPickerViewModel InspectionReviewComments { get; }

        public CommentsPickerViewModel InspectionComments { get; }

        public string SaveInspectionButtonText { get; }

        public string CancelInspectionButtonText => LabelCodes.Cancel;

        public ICommand SaveInspectionCommand { get; }

        public ICommand CancelInspection { get; }

        /// <summary>
        /// What keeps the inspection from being saved: the required fields left empty, else a
        /// latitude or longitude that is not a number in its range. Null when it can be saved.
        /// </summary>
        public string Validate()
        {
            // Segment, secondary inspectors, comments and coordinates count only when the settings
            // make them required; project and inspector are always required.
            var missing = new List<string>();
            if (!Project.HasValue) missing.Add(Project.Label);
            if (Segment.IsRequired && !Segment.HasValue) missing.Add(Segment.Label);
            if (!Inspector.HasValue) missing.Add(Inspector.Label);
            // A null selection counts as none chosen.
            if (SecondaryInspector.IsRequired && !(SecondaryInspector.SelectedItems?.Any() ?? false)) missing.Add(SecondaryInspector.Label);
            if (InspectionComments.IsRequired && string.IsNullOrWhiteSpace(InspectionComments.Value)) missing.Add(InspectionComments.Label);
            if (Latitude.IsRequired && string.IsNullOrWhiteSpace(Latitude.Value)) missing.Add(Latitude.Label);
            if (Longitude.IsRequired && string.IsNullOrWhiteSpace(Longitude.Value)) missing.Add(Longitude.Label);
            if (missing.Count > 0)
            {
                return LabelCodes.PleaseCompleteAllRequiredFields + Environment.NewLine + string.Join(Environment.NewLine, missing);
            }

            // Range checks run only once nothing is missing, and the latitude error wins over the
            // longitude one.
            return CoordinateError(Latitude.Value, 90, LabelService.Instance.LabelGetLatitudeRange())
                ?? CoordinateError(Longitude.Value, 180, LabelService.Instance.LabelGetLongitudeRange());
        }

        private static string CoordinateError(string value, double limit, string rangeError)
        {
            // A blank coordinate is not checked here; when it is required, the missing check has
            // already caught it.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            // Parsed with the invariant culture, so the decimal separator is a period: "45.5"
            // parses and "45,5" fails. For example, "91" parses but exceeds 90 and gives the
            // latitude range error, while "-180" is within the longitude limit.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return LabelService.Instance.LabelGeoLocationValueError();
            }
            return Math.Abs(number) > limit ? rangeError : null;
        }

        private async Task SaveInspection()
        {
            var error = Validate();
            if (error != null)
            {
                await NavigationDelegate.ShowAlert(LabelCodes.RequiredFields, error, LabelCodes.Okay);
                return;
            }

            var saved = inspection ?? new Inspection();
            saved.ProjectIdFK = Project.ValueId;
            saved.Project = null;
            // A segment id of 0 means none and is stored as null.
            saved.ProjectSegmentIdFK = Segment.ValueId != 0 ? Segment.ValueId : (int?)null;
            saved.DateTime = InspectionDateTime.SelectedDateTime;
            saved.InspectorContactId = Inspector.ValueId;
            // Secondary inspectors are stored as contact ids; none selected gives an empty array.
            saved.SecondaryInspectorContactIds = (SecondaryInspector.SelectedItems ?? new MultiSelectItem[0]).Select(i => i.Id).ToArray();
            saved.EmailReport = EmailReport;
            saved.AdditionalEmailRecipients = AdditionalEmailRecipients.GetValues();
            saved.Comments = InspectionComments.Value;
            saved.ReviewedWith = InspectionReviewComments.Value;
            // Coordinates are stored as the entered text, not as the parsed numbers.
            saved.Latitude = Latitude.Value;
            saved.Longitude = Longitude.Value;
            using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                // The returned id is what the checklist is opened with.
                saved.Id = db.Save(saved);
            }
            DispatcherService.Instance.OnInspectionListChanged(this, EventArgs.Empty);

            await StartCheckList(saved);
        }

        /// <summary>
        /// A new inspection goes on to its checklist; an edited one goes back to where it was opened.
        /// </summary>
        private async Task StartCheckList(Inspection saved)
        {
            if (IsNew)
            {
                await NavigationDelegate.PushAsync("BraraNor.View.CheckListPage", new CheckListViewModel(saved.Id, QrCodeGroupId));
                return;
            }
            await NavigationDelegate.PopAsync();
        }

        private Task PickProject()
        {
            return Pick("Project", Project, null, item =>
            {
                using (var db = ServiceLocator.Current.Get<IProjectProvider>(true))
                {
                    // Clearing the project clears the region; otherwise the region is read from
                    // the chosen project.
                    Region = item == null ? null : db.SelectById(item.Id)?.region;
                }
                // Segments are listed by project id, so the old choice is reset.
                Segment.Value = null;
                Segment.ValueId = 0;
            });
        }

        /// <summary>
        /// Segment and inspector lists are keyed by the project id as text; with no project chosen
        /// it is "0".
        /// </summary>
        private Task PickSegment() => Pick("Segment", Segment, Project.ValueId.ToString(), null);

        private Task PickInspector() => Pick("Inspector", Inspector, Project.ValueId.ToString(), null);

        private async Task PickSecondaryInspectors()
        {
            // The popup starts from the current selection and lists inspectors for the chosen
            // project; its callback replaces the selection.
            var vm = new MultiItemSelectViewModel("Inspector", SecondaryInspector.SelectedItems, SecondaryInspector.Label, Project.ValueId.ToString(),
                multiaction: items => SecondaryInspector.SelectedItems = items);
            await NavigationDelegate.PushPopupAsync("BraraNor.View.MultiItemSelectPage", vm, NavigationDelegate);
        }

        private static Contact CurrentUserContact()
        {
            // No signed-in account, or an account without a contact, gives null.
            var contactId = LoginService.Instance.CurrentAccount?.ContactId;
            if (!contactId.HasValue)
            {
                return null;
            }
            using (var db = ServiceLocator.Current.Get<IContactProvider>(true))
            {
                return db.SelectByServerId(contactId.Value);
            }
        }
    }
}
