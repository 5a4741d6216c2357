/*
 * Exposes the app's stored preferences and session values as typed properties over a platform
 * settings store, which is resolved from the Xamarin.Forms dependency service and keeps every
 * value as a string under a string key. Most properties read or write their key directly. A few
 * convert types, write a default back on first read, or store under a key that differs from the
 * property name. The constructor normalizes the stored issue download status, ResetOnLogout clears
 * sync and inspection values, and the generic key methods let other services, such as the
 * observation state store, keep their own entries in the same store.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using BraraNor.Model;
using BraraNor.Utility;
using BraraNor.Services.Abstraction;

namespace BraraNor.Services
{
	public class SettingsService : ISettingsService
	{
		/// <summary>
		/// Unlike the other keys in this class, this one carries a "Local." prefix; only
		/// LastSyncAppVersion reads and writes it.
		/// </summary>
		private const string lastSyncAppVersionKey = "Local.LastSyncAppVersion";

		/// <summary>
		/// Looks up the registered implementation from the service locator on each access instead
		/// of holding a static instance.
		/// </summary>
		public static ISettingsService Instance => ServiceLocator.Current.Get<ISettingsService>(false);

		public SettingsService()
		{
			// Any stored status other than Failed is reset to NotStarted here. A missing value,
			// which reads as NotStarted, is also written back. A Failed download therefore stays
			// visible across restarts, while any other leftover status is cleared.
			if (LastKnownIssueDownloadStatus != SyncOperationStatus.Failed)
			{
				LastKnownIssueDownloadStatus = SyncOperationStatus.NotStarted;
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body, so the store is already assigned
		/// when the constructor reads the download status.
		/// </summary>
		private readonly ISettingsStore SettingsStore = DependencyService.Get<ISettingsStore>(DependencyFetchTarget.GlobalInstance);

		public void LaunchSettingsPage()
		{
			SettingsStore?.LaunchSettingsPage();
		}

		public string DeviceNotificationToken
		{
			get { return SettingsStore.GetValueForKey(nameof(DeviceNotificationToken)); }
			// A null token is stored as an empty string.
			set { SettingsStore.SetValueForKey(nameof(DeviceNotificationToken), value ?? string.Empty); }
		}

		public SyncOperationStatus LastKnownIssueDownloadStatus
		{
			get
			{
				// The status is stored as its integer text, so a value whose cast is 2 is saved as
				// "2". Missing or non-numeric text reads as NotStarted.
				return int.TryParse(SettingsStore.GetValueForKey(nameof(LastKnownIssueDownloadStatus)), out int status)
					? (SyncOperationStatus)status
					: SyncOperationStatus.NotStarted;
			}
			set { SettingsStore.SetValueForKey(nameof(LastKnownIssueDownloadStatus), $"{((int)value)}"); }
		}

		public string SNSEndpointARN
		{
			get { return SettingsStore.GetValueForKey(nameof(SNSEndpointARN)); }
			set { SettingsStore.SetValueForKey(nameof(SNSEndpointARN), value); }
		}

		public string SyncId
		{
			// Stored under the "DeviceId" key, not under the property name.
			get { return SettingsStore.GetValueForKey("DeviceId"); }
			set { SettingsStore.SetValueForKey("DeviceId", value); }
		}

		public bool ShowContractorObservationCounts
		{
			get
			{
				string showContractorObsCounts = SettingsStore.GetValueForKey("ShowContractorObservationCounts");
				// On first read the default of true is written back, so later reads find "true"
				// already stored.
				if (string.IsNullOrEmpty(showContractorObsCounts))
				{
					SettingsStore.SetValueForKey("ShowContractorObservationCounts", "true");
					return true;
				}

				// The comparison ignores case, and any stored text other than "true" reads as
				// false.
				return showContractorObsCounts.ToLower().Equals("true") ? true : false;
			}
			// bool.ToString gives "True" or "False", which is lowered here to match what the
			// getter compares against.
			set { SettingsStore.SetValueForKey("ShowContractorObservationCounts", value.ToString().ToLower()); }
		}

		#region Authentication/Login
		private const string KeyEndpointUrlRoot = "EndpointUrlRoot";
		private const string KeyUsername = "Username";
		#endregion
		#region Sync
		private const string KeyZoneName = "ZoneName";
		private const string KeyZoneDomain = "ZoneDomain";
		private const string KeyDontAutoSync = "DontAutoSync";
		private const string KeyLastSyncDate = "LastSyncDate";
		private const string KeyLastSyncFailed = "LastSyncFailed";
		#endregion
		#region Menu
		private const string KeyDontAskVersion = "DontAskVersion";
		private const string KeyZoneUrl = "ZoneUrl";
		#endregion
		#region General Info
		private const string KeyInspectionProjectId = "InspectionProjectId";
		private const string KeyInspectionInspectorId = "InspectionInspectorId";
		private const string KeyInspectionSecondaryInspectorId = "InspectionSecondaryInspectorId";
		private const string KeyObservationSegmentId = "ObservationSegmentId";
		#endregion

		public string EndpointUrlRoot
		{
			get
			{
				string endPointUrlRoot = SettingsStore.GetValueForKey(KeyEndpointUrlRoot);
				// An empty or missing root is replaced by the default host and saved, so this
				// getter never returns empty. IsProduction therefore sees the default host when
				// nothing was configured.
				if (string.IsNullOrEmpty(endPointUrlRoot))
				{
					endPointUrlRoot = "ws.inspectionhost.example";
					SettingsStore.SetValueForKey(KeyEndpointUrlRoot, endPointUrlRoot);
				}

				return endPointUrlRoot;
			}

			set { SettingsStore.SetValueForKey(KeyEndpointUrlRoot, value); }
		}

		public string Username
		{
			get { return SettingsStore.GetValueForKey(KeyUsername); }
			set { SettingsStore.SetValueForKey(KeyUsername, value); }
		}

		public string ZoneName
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyZoneName);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyZoneName, value);
			}
		}

		public string ZoneDomain
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyZoneDomain);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyZoneDomain, value);
			}
		}

		public bool InitialSyncPerformed
		{
			// Kept under the DontAutoSync key, and any non-empty text reads as true.
			get { return !string.IsNullOrEmpty(SettingsStore.GetValueForKey(KeyDontAutoSync)); }
			// True is stored as "True" and false as an empty string, which the getter reads back
			// as false.
			set { SettingsStore.SetValueForKey(KeyDontAutoSync, value ? value.ToString() : string.Empty); }
		}

		public string LastSyncDate
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyLastSyncDate);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyLastSyncDate, value);
			}
		}

		public bool LastSyncFailed
		{
			get
			{
				string lastSyncFailed = SettingsStore.GetValueForKey(KeyLastSyncFailed);
				// Null, or any text other than "true" in any case, reads as false.
				if (lastSyncFailed != null && lastSyncFailed.ToLower().Equals("true"))
					return true;
				return false;
			}
			set
			{
				SettingsStore.SetValueForKey(KeyLastSyncFailed, value ? "true" : "false");
			}
		}

		public string DontAskVersion
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyDontAskVersion);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyDontAskVersion, value);
			}
		}

		public string ZoneUrl
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyZoneUrl);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyZoneUrl, value);
			}
		}

		public string InspectionProjectId
		{
			get { return SettingsStore.GetValueForKey(KeyInspectionProjectId); }
			set { SettingsStore.SetValueForKey(KeyInspectionProjectId, value); }
		}

		public string InspectionInspectorId
		{
			get { return SettingsStore.GetValueForKey(KeyInspectionInspectorId); }
			set { SettingsStore.SetValueForKey(KeyInspectionInspectorId, value); }
		}

		public string InspectionSecondaryInspectorId
		{
			get { return SettingsStore.GetValueForKey(KeyInspectionSecondaryInspectorId); }
			set { SettingsStore.SetValueForKey(KeyInspectionSecondaryInspectorId, value); }
		}

		public string ObservationSegmentId
		{
			get
			{
				return SettingsStore.GetValueForKey(KeyObservationSegmentId);
			}
			set
			{
				SettingsStore.SetValueForKey(KeyObservationSegmentId, value);
			}
		}

		public string LastSyncAppVersion
		{
			get
			{
				return SettingsStore.GetValueForKey(lastSyncAppVersionKey);
			}
			set
			{
				SettingsStore.SetValueForKey(lastSyncAppVersionKey, value);
			}
		}

		/// <summary>
		/// Clears only the sync date, the project and inspector ids, the initial-sync flag and the
		/// last sync app version. Username, endpoint, zone values, tokens, the secondary inspector
		/// id and the segment id stay stored.
		/// </summary>
		public async Task ResetOnLogout()
		{
			LastSyncDate = string.Empty;
			InspectionProjectId = string.Empty;
			InspectionInspectorId = string.Empty;
			InitialSyncPerformed = false;
			LastSyncAppVersion = string.Empty;
		}

		public bool IsProduction()
		{
			// Matches by substring on the lowered root. Any root containing the default host
			// counts as production, including the default that the EndpointUrlRoot getter fills
			// in.
			return EndpointUrlRoot.ToLower().Contains("ws.inspectionhost.example") ? true : false;
		}

        public void SetValue(string key, string value)
        {
            SettingsStore.SetValueForKey(key, value);
        }

        public string GetValue(string key)
        {
            return SettingsStore.GetValueForKey(key);
        }

        public void SetBoolValue(string key, bool? value)
        {
            SettingsStore.SetBoolValueForKey(key, value);
        }

        public bool GetBoolValue(string key, bool defaultIfNotFound)
        {
            // A key for which the store returns no boolean yields the caller's default.
            return SettingsStore.GetBoolValueForKey(key) ?? defaultIfNotFound;
        }

        public bool SettingExists(string key)
        {
            return SettingsStore.SettingExists(key);
        }
    }
}
