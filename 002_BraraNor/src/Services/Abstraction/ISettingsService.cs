/*
 * Declares the app's settings as typed properties for sync state, zone and endpoint details, the
 * notification token and saved inspection selections. It also declares generic access by key for
 * string and bool values, an existence check, and a reset on logout.
 */
using BraraNor.Model;
using System.Threading.Tasks;

namespace BraraNor.Services.Abstraction
{
    public interface ISettingsService
    {
        string DeviceNotificationToken { get; set; }
        string SNSEndpointARN { get; set; }
        string SyncId { get; set; }
        string EndpointUrlRoot { get; set; }
        string Username { get; set; }
        string ZoneName { get; set; }
        string ZoneDomain { get; set; }
        bool InitialSyncPerformed { get; set; }
        bool ShowContractorObservationCounts { get; set; }
        string LastSyncDate { get; set; }
        bool LastSyncFailed { get; set; }
        string DontAskVersion { get; set; }
        string ZoneUrl { get; set; }
        string InspectionProjectId { get; set; }
        string InspectionInspectorId { get; set; }
        string InspectionSecondaryInspectorId { get; set; }
        string ObservationSegmentId { get; set; }
        string LastSyncAppVersion { get; set; }
        SyncOperationStatus LastKnownIssueDownloadStatus { get; set; }

        bool SettingExists(string key);
        void SetValue(string key, string value);
        string GetValue(string key);
        /// <summary>
        /// Takes a nullable bool, so null can be passed as the value.
        /// </summary>
        void SetBoolValue(string key, bool? value);
        /// <summary>
        /// The caller supplies the value to return when the key is missing, so the result is a
        /// plain bool.
        /// </summary>
        bool GetBoolValue(string key, bool defaultIfNotFound);
        void LaunchSettingsPage();
        bool IsProduction();
        /// <summary>
        /// Asynchronous, unlike the other members of this interface.
        /// </summary>
        Task ResetOnLogout();
    }
}
