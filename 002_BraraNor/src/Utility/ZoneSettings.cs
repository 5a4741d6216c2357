using BraraNor.Logging;
using BraraNor.Services;
using BraraNor.Services.Abstraction;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BraraNor.Utility
{
    /// <summary>
    /// For storing and accessing the Zone Settings retrieved on login.
    /// </summary>
    public class ZoneSettings
    {
        /// <summary>
        /// Getters look settings up by these exact strings, whose casing varies from key to key, so
        /// copy them verbatim.
        /// </summary>
        private const string KeyMobileDashboardTimeSpan = "Mobile.Inspection.Dashboard.TimeSpan";
        private const string KeyEnableLifeThreatPopup = "Enable.LifeThreat.Popup";
        private const string KeyIsObservationOnlyUser = "IsObservationOnlyUser";
        private const string KeyEnableProjectSegment = "Enable.ProjectSegment";
        private const string KeyIsProjectSegmentRequired = "isProjectSegmentRequired";
        private const string KeyIsCommentRequiredForInspection = "IsCommentRequiredForInspection";
        private const string KeyAllowAddContractor = "allowAddContractor";
        private const string KeyAllowSelectContractor = "allowSelectContractor";
        private const string KeyAllowAddContact = "allowAddContact";
        private const string KeyAllowSelectContact = "allowSelectContact";
        private const string KeyIsCommentRequiredForSafe = "isCommentRequiredForSafe";
        private const string KeyIsCommentRequiredForUnsafe = "isCommentRequiredForUnsafe";
        private const string KeyEnableAntecedent = "Enable.Antecedent";
        private const string KeyEnableAntecedentMultiple = "Enable.Antecedent.Multiple";
        private const string KeyIsAntecedentRequired = "isAntecedentRequired";
        private const string KeyUnsafeCorrectedDefaultValue = "unsafeCorrectedDefaultValue";
        private const string KeyIsCorrectedByRequired = "isCorrectedByRequired";
        private const string KeyIsAssignedToRequired = "isAssignedToRequired";
        private const string KeyIsActionRequiredRequired = "isActionRequiredRequired";
        private const string KeyIsActionTakenRequired = "isActionTakenRequired";
        private const string KeyIsRecommendationsRequired = "isRecommendationsRequired";
        private const string KeyExternalEmailsInspection = "ExternalEmails.Inspection";
        private const string KeyObservationRepetitionCount = "Observation.RepetitionCount";
        private const string KeyUnsafeObservationCorrectedByContactMenu = "unsafeobs.correctedby.contactmenu";
        private const string KeyIsIncidentEnabled = "IsIncidentEnabled";
        private const string KeyEnableJha = "Enable.JHA";
        private const string KeyEnablePtt = "Enable.PTT";
        private const string KeyEnablePairedObservers = "Enable.PairedObservers";
        private const string KeyInspectionSecondaryInspectorRequired = "inspection.secondaryInspector.required";
        private const string KeyEnablePairedContractors = "enable.paired.contractors";
        private const string KeyPasswordStrength = "Password.Strength";
        private const string KeyEnablePasswordValidation = "Enable.PasswordValidation";
        private const string KeyMobileSyncReminderDays = "Mobile.Sync.Reminder.Days";
        private const string KeyMobileInspectionEmailContractorDefault = "Mobile.Inspection.EmailContractor.Default";
        private const string KeyEnableObservationCommentsHistory = "Enable.ObservationCommentsHistory";
        private const string KeyIsSecondaryContractorRequired = "isSecondaryContractorRequired";
        private const string KeyEnableQuickSync = "Enable.QuickSync";
        private const string KeyEnableGeoLocation = "Enable.GeoLocation";
        private const string KeyIsGeoLocationFieldsRequired = "IsGeoLocationFieldsRequired";
        private const string KeyGeoLocationRequestTimeOut = "GeoLocation.Request.TimeOut";
        private const string KeyGeoLocationAccuracy = "Inspection.GeoLocationAccuracy";

        private static ZoneSettings _Instance;

        /// <summary>
        /// Created on first access; every caller shares this one instance and its cache.
        /// </summary>
        public static ZoneSettings Instance => _Instance ?? (_Instance = new ZoneSettings());

        /// <summary>
        /// Uses the default case-sensitive comparer, so keys differing only in case are cached
        /// separately.
        /// </summary>
        private readonly Dictionary<string, string> _ValueCache = new Dictionary<string, string>();

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private ZoneSettings() { }
        #region Server Settings

        public async Task LoadFromWebResponse(BraraNor.ServiceModel.Setting[] handheldSettings)
		{
			await Log.Instance.Write("Saving settings...");
            // Cleared before the new values are written so getters stop returning values cached
            // from an earlier login. With an empty array the cache is still emptied and nothing is
            // written.
            ClearCache();

			var settingsService = ServiceLocator.Current.Get<ISettingsService>(false);
			// A null array throws here, after the cache has already been cleared. Entries are
			// written in array order, one SetValue call per code.
			foreach (var setting in handheldSettings)
			{
				settingsService.SetValue(setting.code, setting.value);
			}
			await Log.Instance.Write("Done.");
		}

		#endregion

		#region Retrieve Values
		/// <summary>
		/// Reads each key from the settings service once, then serves it from the cache until
		/// ClearCache runs. A value written to the service by other code stays unseen until then. A
		/// missing value is cached as returned, and each typed getter maps it to its default.
		/// </summary>
		private string GetValueForKey(string key)
		{
			string value = string.Empty;
			if (!_ValueCache.TryGetValue(key, out value))
			{
				value = ServiceLocator.Current.Get<ISettingsService>(false).GetValue(key);
				// Add cannot hit a duplicate key here because TryGetValue just missed, provided no
				// other thread changes the cache in between; Dictionary is not synchronized.
				_ValueCache.Add(key, value);
			}

			return value;
		}

        public void ClearCache()
        {
            _ValueCache.Clear();
        }

		/// <summary>
		/// False unless the stored text parses as a boolean and is true. bool.TryParse ignores case
		/// and surrounding whitespace, so "True" and " true " count, but "1" or "yes" give false.
		/// </summary>
		private bool BoolValueForKey(string key)
		{
		    return bool.TryParse(GetValueForKey(key), out bool value) && value;
		}

		/// <summary>
		/// Null when the value is missing, not an integer, or outside Int32 range, e.g. "3.5" or
		/// "99999999999". Callers supply their default with ??.
		/// </summary>
		private int? IntValueForKey(string key)
		{
			int? retValue = null;
			string value = GetValueForKey(key);

			if(int.TryParse(value, out int x))
				retValue = x;

			return retValue;
		}

		#endregion

		/// <summary>
		/// Use secure passwords.
		/// </summary>
		public bool EnablePasswordValidation => BoolValueForKey(KeyEnablePasswordValidation);

		/// <summary>
		/// Get the current password strength.  Only used if EnablePasswordValidation is true.
		/// </summary>
		public int PasswordStrength => IntValueForKey(KeyPasswordStrength) ?? 0;

		/// <summary> The time frame (today (0), week to today (1), or month to today (2)) for the 4th Observation Count Label. (Label used to be 'Month.') </summary>
		public int InspectionDashboardTimeSpanCode => IntValueForKey(KeyMobileDashboardTimeSpan) ?? 0;

		/// <summary> Whether to show the 'Unsafe Observed Imminent Lifethreat' popup when selecting a life threatening 'unsafe if' assessment </summary>
		public bool EnableLifeThreatPopup => BoolValueForKey(KeyEnableLifeThreatPopup);

		/// <summary> Whether to show the 'Unsafe Observed' menu label as 'Observation' for observation only users </summary>
		public bool IsObservationOnlyUser => BoolValueForKey(KeyIsObservationOnlyUser);

		/// <summary> Whether to show the 'Segments' menu label as 'Segments' for observers, allow segment selection, and show segments on the dashboard </summary>
		public bool SegmentsEnabled => BoolValueForKey(KeyEnableProjectSegment);

		/// <summary> Whether to require the user to select a project segment (if Segments are Enabled) </summary>
		public bool IsSegmentRequired => BoolValueForKey(KeyIsProjectSegmentRequired);

		/// <summary> Whether to require the assessor to enter a comment by default </summary>
		public bool IsCommentRequiredForInspection => BoolValueForKey(KeyIsCommentRequiredForInspection);

		/// <summary> Whether to show the 'Add New Button' in the Contractor selection dialog </summary>
		public bool IsAllowAddContractor => BoolValueForKey(KeyAllowAddContractor);

		/// <summary> Whether Inspectors should be allowed to select the Observeds company</summary>
		public bool IsAllowSelectContractor => BoolValueForKey(KeyAllowSelectContractor);

		/// <summary> Whether the 'Add new button' should be visible in the Contact selection dialog</summary>
		public bool IsAllowAddContact => BoolValueForKey(KeyAllowAddContact);

		/// <summary> Whether Inspectors should be allowed to select the Observeds</summary>
		public bool IsAllowSelectContact => BoolValueForKey(KeyAllowSelectContact);

		/// <summary> Whether to make comments required for positive (3's) observations </summary>
		public bool IsCommentRequiredForSafe => BoolValueForKey(KeyIsCommentRequiredForSafe);

		/// <summary> Whether to make comments required for negative (1's) observations </summary>
		public bool IsCommentRequiredForUnsafe => BoolValueForKey(KeyIsCommentRequiredForUnsafe);

		/// <summary> Whether to show the 'Antecedent' menu item and allow the Inspector to select an antecedent from the Antecedents list </summary>
		public bool IsAntecedentEnabled => BoolValueForKey(KeyEnableAntecedent);

		/// <summary> Whether multiple antecedents can be selected </summary>
		public bool IsAntecedentMultiSelectEnabled => IsAntecedentEnabled && !string.IsNullOrEmpty(GetValueForKey(KeyEnableAntecedentMultiple)) && BoolValueForKey(KeyEnableAntecedentMultiple);

		/// <summary> Whether to require the Inspector to select an antecedent </summary>
		public bool IsAntecedentRequired => IsAntecedentEnabled && BoolValueForKey(KeyIsAntecedentRequired);

		/// <summary>
		/// False when the key is missing or not a boolean, like every flag read through
		/// BoolValueForKey.
		/// </summary>
		public bool UnsafeCorrectedDefaultValue => BoolValueForKey(KeyUnsafeCorrectedDefaultValue);

		/// <summary> Whether to require the 'Corrected By' field on unsafe observations </summary>
		public bool IsCorrectedByRequired => BoolValueForKey(KeyIsCorrectedByRequired);

		/// <summary> Whether to require the 'Assigned To' responsible contact field if a corrective action is being created for unsafe (1) observations </summary>
		public bool IsAssignedToRequired => BoolValueForKey(KeyIsAssignedToRequired);

		/// <summary> Whether to require the 'Corrective Action' field if a corrective action is being created for unsafe (1) observations </summary>
		public bool IsActionRequiredRequired => BoolValueForKey(KeyIsActionRequiredRequired);

		/// <summary> Whether to require the 'Corrected Immediately - Action Taken' field if Corrected Immediately is selected for unsafe (1) observations </summary>
		public bool IsActionTakenRequired => BoolValueForKey(KeyIsActionTakenRequired);

		/// <summary> Whether to require the Inspectors to enter a corrective action on an unsafe observation </summary>
		public bool IsRecommendationsRequired => BoolValueForKey(KeyIsRecommendationsRequired);

		/// <summary> Whether to allow external Emails in SMTP Config </summary>
		public bool IsExternalInspectionReportEnabled => BoolValueForKey(KeyExternalEmailsInspection);

		/// <summary> Get the device's maximum number of observations this session </summary>
		public int MaxObservationCount
		{
			get
			{
				// Any missing or unparsable value gives 500. Zero or negative values are returned
				// as stored, with no range check.
				return int.TryParse(GetValueForKey(KeyObservationRepetitionCount), out int x) ? x : 500;
			}
		}

		/// <summary> Whether to show the  */Contact// menu item and allow the Inspector to set the 'Corrected By' contact for Hazards/Observations </summary>
		public bool IsUnsafeObservationContactAssignEnabled => BoolValueForKey(KeyUnsafeObservationCorrectedByContactMenu);

		/// <summary> Whether to show the Accident/Incident reports in incident tables </summary>
		public bool IsIncidentEnabled => BoolValueForKey(KeyIsIncidentEnabled);

		/// <summary> Whether to show show the Job Hazard Analyses in hazard tables </summary>
		public bool IsJhaEnabled => BoolValueForKey(KeyEnableJha);

		/// <summary> Whether to show show the Peer to Peer Observations in hazard tables </summary>
		public bool IsPttEnabled => BoolValueForKey(KeyEnablePtt);

		/// <summary> Whether to show the 'Second Inspector' field </summary>
		public bool IsMultipleInspectorsEnabled => BoolValueForKey(KeyEnablePairedObservers);

		/// <summary> Whether to make the 'Second Inspector' field required </summary>
		public bool IsSecondaryInspectorRequired => BoolValueForKey(KeyInspectionSecondaryInspectorRequired);

		/// <summary> Whether the 'Second Observed' field is visible </summary>
		public bool IsSecondaryContractorEnabled => BoolValueForKey(KeyEnablePairedContractors);

		/// <summary> Whether the 'Comment history' field is visible </summary>
		public bool IsCommentHistoryEnabled => BoolValueForKey(KeyEnableObservationCommentsHistory);

		/// <summary> Whether to require the 'Second Observed' field </summary>
		public bool IsSecondaryContractorRequired => BoolValueForKey(KeyIsSecondaryContractorRequired);

		/// <summary> Whether to message the contractor by default </summary>
		public bool InspectionEmailContractorDefault => BoolValueForKey(KeyMobileInspectionEmailContractorDefault);

		/// <summary> Get the 'Reminder to sync' interval </summary>
		public int SyncReminderDays => IntValueForKey(KeyMobileSyncReminderDays) ?? 3;

		/// <summary> Whether to show the Quick Enter Observation screen </summary>
		public bool IsQuickSyncEnabled => BoolValueForKey(KeyEnableQuickSync);

		/// <summary> Whether to collect the User's location on new observations </summary>
		public bool IsGeoLocationEnabled => BoolValueForKey(KeyEnableGeoLocation);

		/// <summary> Whether to make latitude and longitude required - cannot create observation without </summary>
		public bool IsGeoLocationFieldsRequired => BoolValueForKey(KeyIsGeoLocationFieldsRequired);

		/// <summary> How long to wait before failing the geo location request </summary>
		public int GeoLocationRequestTimeOut
		{
			get
			{
				// Defaults to 10 when missing or unparsable. There is no range check, so 0 or a
				// negative value passes through.
				return int.TryParse(GetValueForKey(KeyGeoLocationRequestTimeOut), out int x) ? x : 10;
			}
		}

		/// <summary> Max accuracy value after which the location will be hausted </summary>
		public int GeoLocationAccuracy
		{
			get
			{
				// A missing or unparsable value gives 0, the same as a stored "0", so callers
				// cannot tell the two apart.
				return int.TryParse(GetValueForKey(KeyGeoLocationAccuracy), out int x) ? x : 0;
			}
		}
    }
}
