/*
 * Turns label codes into display text in three steps: the inspection type's own zone label, then
 * the zone label with no type, then the app resource text. A code found nowhere comes back
 * unchanged. Every answer, including a raw code, is cached under the code and type code until
 * ClearCache, which DownloadService calls after replacing the labels. The many wrapper methods
 * only fix a code and pass on the inspection type they are given, if any.
 */
using System.Collections.Concurrent;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Resources;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
    /// <summary>
    /// Labels come from the zone's downloaded labels, those of the inspection type first; a code the
    /// zone does not label gets the app's own default text, and a code with neither is shown as is.
    /// </summary>
    public class LabelService : ILabelService
    {
        /// <summary>
        /// Holds final texts keyed "code|typeCode". It is only emptied by ClearCache, so new labels
        /// show up only after that call.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> cache = new ConcurrentDictionary<string, string>();

        public static ILabelService Instance => ServiceLocator.Current.Get<ILabelService>();

        public void ClearCache()
        {
            cache.Clear();
        }

        /// <summary>
        /// Turns an inspection type id into its code first. An id of 0 or less, or one not stored,
        /// leaves the code null, so only the type-free label applies. The type provider is opened
        /// on every call, even when the text is already cached.
        /// </summary>
        public string GetLabel(string labelCode, int inspectionTypeId = 0, ILabelProvider labelDb = null)
        {
            string inspectionTypeCode = null;
            if (inspectionTypeId > 0)
            {
                using (var inspectionTypeProvider = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                {
                    inspectionTypeCode = inspectionTypeProvider.SelectById(inspectionTypeId)?.code;
                }
            }

            return GetLabel(labelCode, inspectionTypeCode, labelDb);
        }

        public string GetLabel(string labelCode, string inspectionTypeCode, ILabelProvider labelDb = null)
        {
            // Example: "Mobile.severity" with no type gives "Mobile.severity|". A null and an
            // empty type code share this key, which matches both being treated as "no type" below.
            var key = labelCode + "|" + inspectionTypeCode;
            if (cache.TryGetValue(key, out string cached))
            {
                return cached;
            }

            // A provider passed in by the caller is used but never disposed here. One created here
            // is disposed in the finally block, even if a lookup throws.
            var provider = labelDb ?? ServiceLocator.Current.Get<ILabelProvider>(true);
            string text;
            try
            {
                // An empty type code skips the type-specific lookup. An empty stored label counts
                // as missing and falls through to the type-free one.
                text = string.IsNullOrEmpty(inspectionTypeCode)
                    ? null
                    : provider.SelectLabelByCodeForInspectionTypeCode(labelCode, inspectionTypeCode)?.Value;
                if (string.IsNullOrEmpty(text))
                {
                    text = provider.SelectLabelByCodeForInspectionTypeCode(labelCode)?.Value;
                }
            }
            finally
            {
                if (labelDb == null)
                {
                    provider.Dispose();
                }
            }

            // Resource text is used only when neither zone label has text. That fallback is cached
            // too.
            text = string.IsNullOrEmpty(text) ? GetLabelFromResourceFile(labelCode) : text;
            // The indexer overwrites, so two threads resolving the same key at once simply store
            // the same result.
            cache[key] = text;
            return text;
        }

        public string GetLabelFromResourceFile(string labelCode)
        {
            // When the resources have no entry, the code itself is returned, so the caller always
            // gets a non-null string.
            return AppResources.GetString(labelCode) ?? labelCode;
        }

        public string LabelIncident(bool plural = false)
        {
            // Plural and singular are separate codes, each cached on its own.
            return GetLabel(plural ? "Vocab.Incident.PL.UC" : "Vocab.Incident.SI.UC");
        }

        /// <summary>
        /// Wrappers that take an inspection type code let a zone label override the text per type.
        /// Those without one read only the type-free label, then the resource text.
        /// </summary>
        public string LabelActionRequired(string inspectionTypeCode) => GetLabel("Mobile.actionRequired", inspectionTypeCode);
        public string LabelActionTaken(string inspectionTypeCode) => GetLabel("Mobile.actionTaken", inspectionTypeCode);
        public string LabelAntecedent(string inspectionTypeCode) => GetLabel("Mobile.antecedent", inspectionTypeCode);
        public string LabelAssignedTo(string inspectionTypeCode) => GetLabel("Mobile.assignedTo", inspectionTypeCode);
        public string LabelCompletedDate(string inspectionTypeCode) => GetLabel("Mobile.completedDate", inspectionTypeCode);
        public string LabelContact() => GetLabel("Mobile.contact");
        public string LabelContacts() => GetLabel("Mobile.contact.plural");
        public string LabelContinueInspection() => GetLabel("Mobile.continueInspection");
        public string LabelContractor() => GetLabel("Mobile.contractor");
        public string LabelContractors() => GetLabel("Mobile.contractor.plural");
        public string LabelCorrected(string inspectionTypeCode) => GetLabel("Gen.Corrected", inspectionTypeCode);
        public string LabelCorrectedBy(string inspectionTypeCode) => GetLabel("Mobile.correctedBy", inspectionTypeCode);
        public string LabelDateTime() => GetLabel("Mobile.dateTime");
        public string LabelDeleteWarning() => GetLabel("Mobile.deleteWarning");
        public string labelDueDate() => GetLabel("Mobile.dueDate");
        public string LabelEditInspection() => GetLabel("Mobile.editInspection");
        public string LabelEditInspectionsHeader() => GetLabel("Mobile.editInspectionsHeader");
        public string LabelEditObservationsHeader() => GetLabel("Mobile.editObservationsHeader");
        public string LabelInspection() => GetLabel("Mobile.inspection");
        public string LabelInspectionComments(string inspectionTypeCode) => GetLabel("Mobile.inspectionComments", inspectionTypeCode);
        public string LabelInspectionEmail() => GetLabel("Mobile.inspectionEmail");
        public string LabelInspectionHas() => GetLabel("Mobile.inspectionHas");
        public string LabelInspectionQualityAddMore() => GetLabel("Mobile.inspectionQuality.addMore");
        public string LabelInspectionQualityComments(string inspectionTypeCode) => GetLabel("Mobile.inspectionQuality.comments", inspectionTypeCode);
        public string LabelInspectionQualitySafeObservations(string inspectionTypeCode) => GetLabel("Mobile.inspectionQuality.safeObservations", inspectionTypeCode);
        public string LabelInspectionQualityTitle() => GetLabel("Mobile.inspectionQuality.title");
        public string LabelInspectionQualityUnsafeObservations(string inspectionTypeCode) => GetLabel("Mobile.inspectionQuality.unsafeObservations", inspectionTypeCode);
        /// <summary>
        /// The int overloads go through the id-based GetLabel, which opens the inspection type
        /// provider on each call before checking the cache.
        /// </summary>
        public string LabelInspectionReviewed(int inspectionTypeId) => GetLabel("Mobile.inspectionReviewed", inspectionTypeId);
        public string LabelInspectionReviewed(string inspectionTypeCode) => GetLabel("Mobile.inspectionReviewed", inspectionTypeCode);
        public string LabelInspectionsTab() => GetLabel("Gen.Tab.Inspections");
        public string LabelInspectionType() => GetLabel("Mobile.inspectiontype");
        public string LabelInspectionTypes() => GetLabel("Mobile.inspectiontype.plural");
        public string LabelInspector() => GetLabel("Mobile.inspector");
        /// <summary>
        /// With a type id that is 0 or unknown, this gives the same text as the parameterless
        /// overload.
        /// </summary>
        public string LabelInspector(int inspectionTypeId) => GetLabel("Mobile.inspector", inspectionTypeId);
        public string LabelObservationSafeComments(string inspectionTypeCode) => GetLabel("Mobile.observationSafeComments", inspectionTypeCode);
        public string LabelObservationUnsafeComments(string inspectionTypeCode) => GetLabel("Mobile.observationUnsafeComments", inspectionTypeCode);
        public string LabelObservationUnsafeRecommendation(string inspectionTypeCode) => GetLabel("Mobile.observationUnsafeRecommendation", inspectionTypeCode);
        public string LabelOpenIssuesHeader() => GetLabel("Frm.OpenIssues");
        public string LabelOpenIssuesList() => GetLabel("Mobile.openIssuesList");
        /// <summary>
        /// The code is passed exactly as written. Both the label table and the resources are looked
        /// up by this string.
        /// </summary>
        public string LabelOptionalText() => GetLabel("Optional");
        public string LabelProject() => GetLabel("Mobile.project");
        public string LabelProjects() => GetLabel("Mobile.project.plural");
        public string LabelRegion() => GetLabel("Mobile.region");
        public string LabelRequiredText() => GetLabel("Required");
        public string LabelSafe(string inspectionTypeCode) => GetLabel("Btn.Safe", inspectionTypeCode);
        public string LabelSecondaryInspector() => GetLabel("Mobile.secondaryInspector");
        public string LabelSecondaryInspector(int inspectionTypeId) => GetLabel("Mobile.secondaryInspector", inspectionTypeId);
        public string LabelSegment() => GetLabel("Mobile.segment");
        public string LabelSegment(int inspectionTypeId) => GetLabel("Mobile.segment", inspectionTypeId);
        public string LabelSegments() => GetLabel("Mobile.segment.plural");
        public string LabelSeverity(string inspectionTypeCode) => GetLabel("Mobile.severity", inspectionTypeCode);
        public string LabelStartNewInspection() => GetLabel("Mobile.startNewInspection");
        public string LabelSubcategory() => GetLabel("Mobile.subcategory");
        public string LabelSync() => GetLabel("Mobile.sync");
        public string LabelUnsafe(string inspectionTypeCode) => GetLabel("Btn.Unsafe", inspectionTypeCode);
        public string LabelCategory() => GetLabel("Mobile.category");
        public string LabelUnsynchedItemsMessage() => GetLabel("Mobile.unsynchedItemsMessage");
        public string LabelIssues() => GetLabel("Mobile.issues");
        public string LabelOptionalTextFieldPlaceholder() => GetLabel("Mobile.optionalTextFieldPlaceholder");
        public string LabelRequiredTextFieldPlaceholder() => GetLabel("Mobile.requiredTextFieldPlaceholder");
        public string LabelNotCorrected(string inspectionTypeCode) => GetLabel("Safety.SafetyInspections.NotCorrected", inspectionTypeCode);
        public string LabelContinue() => GetLabel("Mobile.continue");
        /// <summary>
        /// As elsewhere, the key is used verbatim, so the stored label or resource must use this
        /// exact spelling.
        /// </summary>
        public string LabelCancel() => GetLabel("Mobile_cancel");
        public string LabelSyncChecklistData() => GetLabel("Mobile.syncChecklistData");
        public string LabelSyncObservables() => GetLabel("Mobile.syncObservables");
        public string LabelSyncZoneSettings() => GetLabel("Mobile.syncZoneSettings");
        public string LabelSettings() => GetLabel("Mobile.settings");
        public string LabelSupport() => GetLabel("Mobile.support");
        /// <summary>
        /// When no label or resource exists, the raw code is what the user sees.
        /// </summary>
        public string LabelConnectionUnavailable() => GetLabel("connection_unavailable");
        public string LabelIncidentCaseNumber() => GetLabel("Incidents.EditIncident.CaseNumberField");
        public string LabelIncidentDate() => GetLabel("Incidents.EditIncident.DateField");
        public string LabelIncidentProject() => GetLabel("Incidents.EditIncident.ProjectField");
        public string LabelIncidentContractor() => GetLabel("Incidents.EditIncident.ContractorField");
        public string LabelIncidentContact() => GetLabel("Incidents.EditIncident.ContactField");
        public string LabelIncidentStatusCode() => GetLabel("Incidents.EditIncident.StatusCodeField");
        public string LabelIncidentJobTitle() => GetLabel("Incidents.EditIncident.JobTitleField");
        public string LabelIncidentDescription() => GetLabel("Incidents.EditIncident.DescriptionField");
        public string LabelIncidentInsuranceType() => GetLabel("Incidents.EditIncident.InsuranceTypeField");
        public string LabelIncidentInjuryCause() => GetLabel("Incidents.EditIncident.InjuryCauseField");
        public string LabelIncidentMostSeriousOutcome() => GetLabel("Incidents.EditIncident.MostSeriousOutcomeField");
        public string LabelIncidentInjuryType() => GetLabel("Incidents.EditIncident.InjuryTypeField");
        public string LabelIncidentBodyPartsAffected() => GetLabel("Incidents.EditIncident.BodyPartsAffectedField");
        public string LabelIncidentInjuryDescription() => GetLabel("Incidents.EditIncident.InjuryDescriptionField");
        public string LabelIncidentLocation() => GetLabel("Incidents.EditIncident.LocationField");
        public string LabelIncidentLostTimeInHours() => GetLabel("Incidents.EditIncident.LostTimeInHoursField");
        public string LabelIncidentNumberOfDaysAway() => GetLabel("Incidents.EditIncident.NumberOfDaysAwayField");
        public string LabelIncidentJobTransfer() => GetLabel("Incidents.EditIncident.JobTransferField");
        public string LabelIncidentNoOfDays() => GetLabel("Incidents.EditIncident.NoOfDaysField");
        public string LabelIncidentType() => GetLabel("Incidents.EditIncident.TypeField");
        public string LabelIncidentOSHAType() => GetLabel("Incidents.EditIncident.OSHATypeField");
        public string LabelIncidentGeneralHeader() => GetLabel("Incidents.EditIncident.GeneralHeader");
        public string LabelIncidentSuppHeader() => GetLabel("Incidents.EditIncident.SuppHeader");
        public string LabelJSA() => GetLabel("Menu.JSA");
        public string LabelPTT() => GetLabel("Menu.PTT");
        /// <summary>
        /// Behaves like every other wrapper: a type-free label first, then resources, then the
        /// code.
        /// </summary>
        public string LableSyncContinue() => GetLabel("Mobile.syncContinue");
        public string LabelQuickSync() => GetLabel("Mobile.quickSync");
        public string LabelLongitude() => GetLabel("Mobile.longitude");
        public string LabelLatitude() => GetLabel("Mobile.latitude");
        public string LabelGeoLocationValueError() => GetLabel("Mobile.geoLocation.valueError");
        public string LabelGeoLocationRangeError() => GetLabel("Mobile.geoLocation.rangeError");
        public string LabelGeoLocationButtonText() => GetLabel("Mobile.geoLocation.buttonText");
        public string LabelGeoLocationErrorHeader() => GetLabel("Mobile.geoLocation.errorHeader");
        public string LabelGeoLocationErrorLocationNotFound() => GetLabel("Mobile.geoLocation.notFound");
        public string LabelGeoLocationExceptionLocationNotSupported() => GetLabel("Mobile.geoLocation.notSupported");
        public string LabelGeoLocationExceptionLocationNotEnabled() => GetLabel("Mobile.geoLocation.notEnabled");
        public string LabelGeoLocationExceptionLocationPermission() => GetLabel("Mobile.geoLocation.permission");
        public string LabelGeoLocationException() => GetLabel("Mobile.geoLocation.exception");
        /// <summary>
        /// These range messages come back as stored text. No wrapper here fills numbers into them.
        /// </summary>
        public string LabelGetLatitudeRange() => GetLabel("Mobile.geoLocation.latitudeRange");
        public string LabelGetLongitudeRange() => GetLabel("Mobile.geoLocation.longitudeRange");
    }
}
