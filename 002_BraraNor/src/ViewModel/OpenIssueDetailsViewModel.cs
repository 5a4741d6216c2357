/*
 * Edits the correction of one Issue. The constructor only stores the issue and wires Save to
 * SubmitCommand. Every picker and row is created in LoadAsync, so LoadAsync must run before the
 * page or Save uses them. LoadAsync reads photos and data dictionary values, builds editable
 * pickers for the correction and read-only rows for everything else, then raises one notification
 * for all properties and sets Loaded. The corrected picker drives the visibility of the correction
 * fields through CorrectedChanged. Save writes the pickers back into the issue, persists it and
 * any new corrected photo, raises IssueModified and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel.CustomControls;
using BraraNor.ViewModel.Events;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The correction of one open issue: its photos, corrected or not, corrected by, action taken,
    /// completed date and a new comment, above the issue's read-only fields. Save stores the
    /// correction marked as modified, so the next sync sends it.
    /// </summary>
    public class OpenIssueDetailsViewModel : TitleBarViewModel
    {
        /// <summary>
        /// Save changes this object in place, so any other holder of the same Issue sees the new
        /// values.
        /// </summary>
        private readonly Issue issue;
        private bool loaded;

        public OpenIssueDetailsViewModel(Issue issue, INavigationDelegate navigationDelegate)
        {
            this.issue = issue;
            NavigationDelegate = navigationDelegate;
            Title = LabelService.Instance.GetLabel("Frm.OpenIssues");
            // Save reads pickers that LoadAsync creates, so it relies on LoadAsync having
            // completed first.
            SubmitCommand = GetCommand(Save);
        }

        public bool Loaded
        {
            get { return loaded; }
            set
            {
                loaded = value;
                NotifyPropertyChanged("Loaded");
            }
        }

        public CorrectedPickerViewModel CorrectedPickerViewModel { get; private set; }
        public ObservationPhotoPickerViewModel ObservationPhotoPickerViewModel { get; private set; }
        public ValuePickerViewModel CorrectedByCode { get; private set; }
        public ValuePickerViewModel CorrectedByContact { get; private set; }
        public ValuePickerViewModel ActionTaken { get; private set; }
        public DateTimePickerViewModel CompletedDate { get; private set; }
        public CommentsPickerViewModel NewComments { get; private set; }
        public CommentHistoryViewModel CommentHistory { get; private set; }

        public ValueDisplayViewModel IssueId { get; private set; }
        public ValueDisplayViewModel Inspector { get; private set; }
        public ValueDisplayViewModel SecondaryInspector { get; private set; }
        public ValueDisplayViewModel Category { get; private set; }
        public ValueDisplayViewModel Subcategory { get; private set; }
        public ValueDisplayViewModel Project { get; private set; }
        public ValueDisplayViewModel Segment { get; private set; }
        public ValueDisplayViewModel Contractor { get; private set; }
        public ValueDisplayViewModel Contact { get; private set; }
        public ValueDisplayViewModel Severity { get; private set; }
        public ValueDisplayViewModel Antecedent { get; private set; }
        public ValueDisplayViewModel AssignedToCode { get; private set; }
        public ValueDisplayViewModel AssignedToContact { get; private set; }
        public ValueDisplayViewModel ActionRequired { get; private set; }
        public ValueDisplayViewModel DueDate { get; private set; }
        public ValueDisplayViewModel Recommendations { get; private set; }

        /// <summary>
        /// The custom values; set once by LoadAsync, as the page lays its rows out only once.
        /// </summary>
        public ValueDisplayTableViewModel ValueDisplayTableViewModel { get; private set; }

        /// <summary>
        /// Builds the pickers and rows from the issue, its photos and its comments, then shows them.
        /// </summary>
        public async Task LoadAsync()
        {
            // If this picker calls back while the other pickers are still being built,
            // CorrectedChanged returns early because CorrectedByCode is still null.
            CorrectedPickerViewModel = new CorrectedPickerViewModel(0, issue.IsCorrected, CorrectedChanged);
            // The photo picker is given the corrected picker, and CorrectedChanged calls its
            // Update after every change.
            ObservationPhotoPickerViewModel = new ObservationPhotoPickerViewModel(CorrectedPickerViewModel, 0, NavigationDelegate, true);
            using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
            {
                ObservationPhotoPickerViewModel.LoadPhotos(photoDb.SelectByOpenIssueId(issue.Id));
            }

            DataDictionaryValue correctedBy;
            DataDictionaryValue actionTaken;
            using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Stored codes are looked up in their dictionary category to get a label and an
                // id. A null code skips the lookup and leaves the picker empty with id 0.
                correctedBy = issue.CorrectedByCode != null ? ddValueDb.SelectBy(issue.CorrectedByCode, "SAFETY_CORRECTED_BY", null) : null;
                actionTaken = issue.ActionTakenCode != null ? ddValueDb.SelectBy(issue.ActionTakenCode, "SAFETY_ACTION_TAKEN", null) : null;
            }
            // ValueId 0 means no value, and Save turns 0 back into a null code. The lambda reads
            // CorrectedByCode only when the command runs, after this assignment, so it targets
            // this picker.
            CorrectedByCode = new ValuePickerViewModel(LabelService.Instance.LabelCorrectedBy(null), correctedBy?.Label, correctedBy?.Id ?? 0, false, GetCommand(() => PickDataDictionaryValue(CorrectedByCode, "SAFETY_CORRECTED_BY")));
            ActionTaken = new ValuePickerViewModel(LabelService.Instance.LabelActionTaken(null), actionTaken?.Label, actionTaken?.Id ?? 0, false, GetCommand(() => PickDataDictionaryValue(ActionTaken, "SAFETY_ACTION_TAKEN")));
            var contact = issue.CorrectedByContact;
            // The label is the corrected-by label followed by the contact label. A missing contact
            // gives a null value and id 0.
            CorrectedByContact = new ValuePickerViewModel(LabelService.Instance.LabelCorrectedBy(null) + " " + LabelService.Instance.LabelContact(), contact?.FullName, contact?.Id ?? 0, false, GetCommand(PickContact));
            // With no completed date, NullDateSelected is true and today is only the picker's
            // starting date. Save stores a date only when CompletedDate.HasValue.
            CompletedDate = new DateTimePickerViewModel
            {
                Label = LabelService.Instance.LabelCompletedDate(null),
                FutureDateAllowed = false,
                NullDateEnabled = true,
                NullDateSelected = !issue.ActionCompletedDate.HasValue,
                SelectedDate = issue.ActionCompletedDate ?? DateTime.Today
            };
            NewComments = new CommentsPickerViewModel(LabelService.Instance.GetLabel("Comments"), issue.NewComments, false, NavigationDelegate);
            CommentHistory = new CommentHistoryViewModel(issue.Id);

            IssueId = new ValueDisplayViewModel("ID", issue.Id.ToString());
            Inspector = new ValueDisplayViewModel(LabelService.Instance.LabelInspector(), issue.InspectorName);
            // A null list of secondary inspectors shows as an empty string, and two names show as
            // "A, B".
            SecondaryInspector = new ValueDisplayViewModel(LabelService.Instance.LabelSecondaryInspector(), string.Join(", ", issue.SecondaryInspectorName ?? new string[0]));
            Category = new ValueDisplayViewModel(LabelService.Instance.LabelCategory(), issue.CategoryLabel);
            Subcategory = new ValueDisplayViewModel(LabelService.Instance.LabelSubcategory(), issue.SubCategoryLabel);
            Project = new ValueDisplayViewModel(LabelService.Instance.LabelProject(), issue.ProjectTitle);
            Segment = new ValueDisplayViewModel(LabelService.Instance.LabelSegment(), issue.SegmentName);
            Contractor = new ValueDisplayViewModel(LabelService.Instance.LabelContractor(), issue.ContractorName);
            Contact = new ValueDisplayViewModel(LabelService.Instance.LabelContact(), issue.ContactName);
            Severity = new ValueDisplayViewModel(LabelService.Instance.LabelSeverity(null), issue.SeverityValue);
            Antecedent = new ValueDisplayViewModel(LabelService.Instance.LabelAntecedent(null), issue.AntecedentValue);
            AssignedToCode = new ValueDisplayViewModel(LabelService.Instance.LabelAssignedTo(null), issue.AssignedToValue);
            AssignedToContact = new ValueDisplayViewModel(LabelService.Instance.LabelAssignedTo(null) + " " + LabelService.Instance.LabelContact(), issue.AssignedToContactName);
            ActionRequired = new ValueDisplayViewModel(LabelService.Instance.LabelActionRequired(null), issue.ActionRequiredValue);
            // Formatted as abbreviated month, day without a leading zero, then four-digit year. A
            // null DueDate gives a null value.
            DueDate = new ValueDisplayViewModel(LabelService.Instance.labelDueDate(), issue.DueDate?.ToString("MMM d yyyy"));
            Recommendations = new ValueDisplayViewModel(LabelService.Instance.LabelObservationUnsafeRecommendation(null), issue.RecommendationComments);
            ValueDisplayTableViewModel = new ValueDisplayTableViewModel();
            // Null CustomValues gives no rows. Otherwise there is one row per entry, in the
            // dictionary's enumeration order.
            foreach (var value in issue.CustomValues ?? new Dictionary<string, string>())
            {
                ValueDisplayTableViewModel.ValueDisplayViewModels.Add(new ValueDisplayViewModel(value.Key, value.Value));
            }

            // Called once every picker exists, so the initial visibility matches
            // issue.IsCorrected.
            CorrectedChanged();
            // Every binding re-reads its property.
            NotifyPropertyChanged(string.Empty);
            // Set last, so anything that waits for Loaded sees every property already filled.
            Loaded = true;
        }

        /// <summary>
        /// The correction fields show only while the issue is marked corrected.
        /// </summary>
        private void CorrectedChanged()
        {
            // Returns early when the corrected picker fires before LoadAsync has built the other
            // pickers.
            if (CorrectedByCode == null)
            {
                return;
            }
            var corrected = CorrectedPickerViewModel.IsCorrected;
            CorrectedByCode.IsVisible = corrected;
            CorrectedByContact.IsVisible = corrected;
            ActionTaken.IsVisible = corrected;
            CompletedDate.IsVisible = corrected;
            // Keeps the photo picker in step with the new corrected state.
            ObservationPhotoPickerViewModel.Update();
        }

        private async Task PickDataDictionaryValue(ValuePickerViewModel picker, string categoryCode)
        {
            // The callback writes the chosen item's display value and id into the given picker. A
            // null selection clears it to null and 0.
            var vm = new SimpleItemSelectViewModel("DDValue", picker.Value, picker.Label, categoryCode, NullSelectEnabled: true,
                action: (item) => { picker.Value = item?.DisplayValue; picker.ValueId = item?.Id ?? 0; });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        private async Task PickContact()
        {
            // Unlike PickDataDictionaryValue, this passes the current contact id as text rather
            // than the display value, so no contact passes "0".
            var vm = new SimpleItemSelectViewModel("AllPossibleContacts", CorrectedByContact.ValueId.ToString(), CorrectedByContact.Label, NullSelectEnabled: true,
                action: (item) => { CorrectedByContact.Value = item?.DisplayValue; CorrectedByContact.ValueId = item?.Id ?? 0; });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// Stores the correction and the new comment, marks the issue modified, keeps a new
        /// corrected photo for the upload, tells the lists and closes the page.
        /// </summary>
        private async Task Save()
        {
            var corrected = CorrectedPickerViewModel.IsCorrected;
            // When the issue is not corrected, every correction field below is cleared to null,
            // discarding earlier picks.
            issue.IsCorrected = corrected;
            using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                // Picker ids are turned back into dictionary codes. An id with no matching row
                // also becomes null.
                issue.CorrectedByCode = corrected && CorrectedByCode.ValueId != 0 ? ddValueDb.SelectById(CorrectedByCode.ValueId)?.Code : null;
                issue.ActionTakenCode = corrected && ActionTaken.ValueId != 0 ? ddValueDb.SelectById(ActionTaken.ValueId)?.Code : null;
            }
            issue.CorrectedByContactId = corrected && CorrectedByContact.ValueId != 0 ? CorrectedByContact.ValueId : (int?)null;
            issue.ActionCompletedDate = corrected && CompletedDate.HasValue ? CompletedDate.SelectedDateTime : (DateTime?)null;
            issue.NewComments = NewComments.Value;
            // Set on every save, even if no field changed, so the issue is always sent on the next
            // sync.
            issue.IsModified = true;

            using (var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true))
            {
                issueDb.Save(issue);
            }

            var correctedPhoto = ObservationPhotoPickerViewModel.CorrectedPhoto;
            // Only a photo with no Id yet and with bytes is stored, and only while the issue is
            // corrected. A photo that already has an Id is not saved again here.
            if (corrected && correctedPhoto != null && !correctedPhoto.Id.HasValue && correctedPhoto.PreviewBytes != null)
            {
                // Writes the bytes to the photo folder under a name with the "issue_corrected_"
                // prefix and keeps the returned file name for the Photo row.
                var fileName = ServiceLocator.Current.Get<IStorageService>().SavePhotoAndGetFileName(correctedPhoto.PreviewBytes, "issue_corrected_");
                using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
                {
                    photoDb.Save(new Photo(issue.Id, Photo.PhotoEntityType.ISSUE, true, null, imageFullResLocalFilename: fileName));
                }
            }

            // Raised after both saves, then the modal is closed.
            DispatcherService.Instance.OnIssueModified(this, new IssueModifiedEventArgs(issue.Id));
            await NavigationDelegate.PopModalAsync(true);
        }
    }
}
