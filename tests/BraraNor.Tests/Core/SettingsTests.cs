/*
 * Covers what the settings services keep and drop. Logout clears only the user's sync progress, a
 * new SettingsService adjusts a stored issue-download status, and ZoneSettings turns the server's
 * code/value pairs into typed properties. Values written through SettingsService.Instance reach a
 * new SettingsService because the registered FileSettingsStore rereads its file on every call.
 */
using System.Threading.Tasks;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.ServiceModel;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Core
{
    public class SettingsTests
    {
        [Fact]
        public async Task Logout_ClearsOnlyTheUsersProgress()
        {
            TestApp.Start();
            var settings = SettingsService.Instance;
            settings.Username = "inspector1";
            settings.EndpointUrlRoot = "127.0.0.1:5080";
            settings.ObservationSegmentId = "7";
            settings.InspectionProjectId = "3";
            settings.LastSyncDate = "2026-12-01";
            settings.InitialSyncPerformed = true;

            await settings.ResetOnLogout();

            Assert.Equal("inspector1", settings.Username);
            Assert.Equal("127.0.0.1:5080", settings.EndpointUrlRoot);
            Assert.Equal("7", settings.ObservationSegmentId);
            // The project, the last sync date and the initial-sync flag are the progress that
            // logout clears, while the user, endpoint and segment stay.
            Assert.Equal(string.Empty, settings.InspectionProjectId);
            Assert.Equal(string.Empty, settings.LastSyncDate);
            Assert.False(settings.InitialSyncPerformed);
        }

        [Fact]
        public void SettingsService_StartupResetsAnUnfinishedIssueDownloadButKeepsAFailure()
        {
            TestApp.Start();
            SettingsService.Instance.LastKnownIssueDownloadStatus = SyncOperationStatus.Failed;
            // Constructing a new service reads the stored status back, and a failure survives that
            // restart.
            Assert.Equal(SyncOperationStatus.Failed, new SettingsService().LastKnownIssueDownloadStatus);

            SettingsService.Instance.LastKnownIssueDownloadStatus = SyncOperationStatus.Started;
            // A download left at Started is read back by a new service as NotStarted.
            Assert.Equal(SyncOperationStatus.NotStarted, new SettingsService().LastKnownIssueDownloadStatus);
        }

        [Fact]
        public async Task ZoneSettings_TypedGettersReadTheLoadedSettings()
        {
            TestApp.Start();
            await ZoneSettings.Instance.LoadFromWebResponse(new[]
            {
                new Setting { code = "Enable.JHA", value = "True" },
                new Setting { code = "Password.Strength", value = "3" },
                new Setting { code = "Observation.RepetitionCount", value = "12" },
                new Setting { code = "isAntecedentRequired", value = "true" },
                new Setting { code = "Enable.PTT", value = "1" },
            });

            var zone = ZoneSettings.Instance;
            Assert.True(zone.IsJhaEnabled);
            // The value 1 leaves PTT off, while the text True above turned JHA on.
            Assert.False(zone.IsPttEnabled);
            Assert.Equal(3, zone.PasswordStrength);
            Assert.Equal(12, zone.MaxObservationCount);
            // No sync-reminder setting was sent, so 3 comes from the default.
            Assert.Equal(3, zone.SyncReminderDays);
            // The code isAntecedentRequired does not drive this flag; Enable.Antecedent does, as
            // the second load shows.
            Assert.False(zone.IsAntecedentRequired);

            await zone.LoadFromWebResponse(new[] { new Setting { code = "Enable.Antecedent", value = "true" } });
            Assert.True(zone.IsAntecedentRequired);
            // The second load adds to the loaded settings instead of replacing them, so the
            // repetition count from the first load is still 12.
            Assert.Equal(12, zone.MaxObservationCount);
        }
    }
}
