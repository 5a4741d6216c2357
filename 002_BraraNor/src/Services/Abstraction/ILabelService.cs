/*
 * Defines text lookup for labels. The two GetLabel overloads resolve a label code in the context
 * of an inspection type, given either as an int id or a string code, with an optional
 * ILabelProvider to read from. Most other members are shortcuts that each return one fixed label.
 * Shortcuts with an inspectionTypeCode or inspectionTypeId parameter let the text differ by
 * inspection type, while those without one take no type context. ClearCache implies that
 * implementations may cache looked-up text, so callers should clear it after the label data
 * changes.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Resources;

namespace BraraNor.Services.Abstraction
{
    public interface ILabelService
    {
        /// <summary>
        /// Call this after label data changes, so any cached text is dropped before the next
        /// lookup.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// inspectionTypeId defaults to 0 and labelDb to null, so a bare label code is a valid
        /// call; what 0 and null resolve to is left to the implementation.
        /// </summary>
        string GetLabel(string labelCode, int inspectionTypeId = 0, ILabelProvider labelDb = null);

        /// <summary>
        /// Same lookup, keyed by inspection type code instead of id; labelDb is again optional.
        /// </summary>
        string GetLabel(string labelCode, string inspectionTypeCode, ILabelProvider labelDb = null);

        string LabelActionRequired(string inspectionTypeCode);

        string LabelActionTaken(string inspectionTypeCode);

        string LabelAntecedent(string inspectionTypeCode);

        string LabelAssignedTo(string inspectionTypeCode);

        string LabelCompletedDate(string inspectionTypeCode);
        
        /// <summary>
        /// LabelContact and LabelContacts come as singular and plural pairs, as do the contractor,
        /// project, segment and inspection-type shortcuts.
        /// </summary>
        string LabelContact();
        
        string LabelContacts();

        string LabelContinueInspection();
        
        string LabelContractor();
        
        string LabelContractors();

        string LabelCorrected(string inspectionTypeCode);

        string LabelCorrectedBy(string inspectionTypeCode);

        string LabelDateTime();

        string LabelDeleteWarning();

        string labelDueDate();

        string LabelEditInspection();

        string LabelEditInspectionsHeader();

        string LabelEditObservationsHeader();

        string LabelInspection();

        string LabelInspectionComments(string inspectionTypeCode);

        string LabelInspectionEmail();

        string LabelInspectionHas();

        string LabelInspectionQualityAddMore();

        string LabelInspectionQualityComments(string inspectionTypeCode);

        string LabelInspectionQualitySafeObservations(string inspectionTypeCode);

        string LabelInspectionQualityTitle();

        string LabelInspectionQualityUnsafeObservations(string inspectionTypeCode);

        /// <summary>
        /// Overloaded by inspection type id or code, so callers can use whichever identifier they
        /// hold.
        /// </summary>
        string LabelInspectionReviewed(int inspectionTypeId);

        string LabelInspectionReviewed(string inspectionTypeCode);

        string LabelInspectionsTab();

        string LabelInspectionType();

        string LabelInspectionTypes();

        /// <summary>
        /// The parameterless form takes no type context, while the int overload returns the text
        /// for one inspection type id. LabelSecondaryInspector and LabelSegment follow the same
        /// pattern.
        /// </summary>
        string LabelInspector();

        string LabelInspector(int inspectionTypeId);
        
        string LabelObservationSafeComments(string inspectionTypeCode);

        string LabelObservationUnsafeComments(string inspectionTypeCode);
        
        string LabelObservationUnsafeRecommendation(string inspectionTypeCode);
        
        string LabelOpenIssuesHeader();
        
        string LabelOpenIssuesList();
        
        string LabelOptionalText();
        
        string LabelProject();
        
        string LabelProjects();
        
        string LabelRegion();
        
        string LabelRequiredText();

        string LabelSafe(string inspectionTypeCode);

        string LabelSecondaryInspector();

        string LabelSecondaryInspector(int inspectionTypeId);
        
        string LabelSegment();
        
        string LabelSegment(int inspectionTypeId);
        
        string LabelSegments();

        string LabelSeverity(string inspectionTypeCode);
        
        string LabelStartNewInspection();
        
        string LabelSubcategory();
        
        string LabelSync();

        string LabelUnsafe(string inspectionTypeCode);

        string LabelCategory();

        string LabelUnsynchedItemsMessage();

        string LabelIssues();

        string LabelOptionalTextFieldPlaceholder();

        string LabelRequiredTextFieldPlaceholder();

        string LabelNotCorrected(string inspectionTypeCode);

        /// <summary>
        /// One member covers singular and plural; plural defaults to false.
        /// </summary>
        string LabelIncident(bool plural = false);

        string LabelContinue();

        string LabelCancel();

        string LabelSyncChecklistData();

        string LabelSyncObservables();

        string LabelSyncZoneSettings();

        string LabelSettings();

        string LabelSupport();

        string LabelConnectionUnavailable();

        /// <summary>
        /// The LabelIncident shortcuts from here down give the field captions and section headers
        /// of the incident form.
        /// </summary>
        string LabelIncidentCaseNumber();

        string LabelIncidentDate();

        string LabelIncidentProject();

        string LabelIncidentContractor();

        string LabelIncidentContact();

        string LabelIncidentStatusCode();

        string LabelIncidentJobTitle();

        string LabelIncidentDescription();

        string LabelIncidentInsuranceType();

        string LabelIncidentInjuryCause();

        string LabelIncidentMostSeriousOutcome();

        string LabelIncidentInjuryType();

        string LabelIncidentBodyPartsAffected();

        string LabelIncidentInjuryDescription();

        string LabelIncidentLocation();

        string LabelIncidentLostTimeInHours();

        string LabelIncidentNumberOfDaysAway();

        string LabelIncidentJobTransfer();
        
        string LabelIncidentNoOfDays();
        
        string LabelIncidentType();
        
        string LabelIncidentOSHAType();

        string LabelIncidentGeneralHeader();

        string LabelIncidentSuppHeader();

        /// <summary>
        /// Reads a label code from the app's resource file instead of the label data.
        /// </summary>
        string GetLabelFromResourceFile(string labelCode);

        string LabelJSA();

        string LabelPTT();

        /// <summary>
        /// Returns the label text for continuing a sync.
        /// </summary>
        string LableSyncContinue();

        string LabelQuickSync();

        /// <summary>
        /// The geolocation shortcuts give field captions, range texts, error headers and exception
        /// messages for location capture.
        /// </summary>
        string LabelLongitude();

        string LabelLatitude();

        string LabelGeoLocationValueError();

        string LabelGeoLocationRangeError();

        string LabelGeoLocationButtonText();

        string LabelGeoLocationErrorHeader();

        string LabelGeoLocationErrorLocationNotFound();

        string LabelGeoLocationExceptionLocationNotSupported();

        string LabelGeoLocationExceptionLocationNotEnabled();

        string LabelGeoLocationExceptionLocationPermission();

        string LabelGeoLocationException();

        string LabelGetLatitudeRange();

        string LabelGetLongitudeRange();
    }
}
