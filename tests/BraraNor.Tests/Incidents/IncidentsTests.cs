using System.Linq;
using AndroidDevice;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Incidents
{
    public class IncidentsTests : System.IDisposable
    {
        /// <summary>
        /// The file settings store and no zone settings cached, for the tests after.
        /// </summary>
        public void Dispose()
        {
            Xamarin.Forms.DependencyService.Register<ISettingsStore, FileSettingsStore>();
            ZoneSettings.Instance.ClearCache();
        }

        [Fact]
        public void NewIncident_NeedsItsRequiredFields_IsListed_AndTheSyncUploadsAndRemovesIt()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            device.Run("menu");
            device.Run("tap Incidents");
            device.Run("tap New Incident");

            Assert.Contains("Please complete all required fields.\nProject*\nContractor*\nStatus*", device.Run("tap Save").Replace("\r", ""));
            device.Run("answer Okay");
            device.Run("tap Required");
            device.Run("tap Harbor View Tower");
            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap Required");
            device.Run("tap Open");
            device.Run("enter Optional CASE-17");
            Assert.Contains("- CASE-17 | Harbor View Tower | ", device.Run("tap Save"));

            device.Run("menu");
            device.Run("tap SyncButton");
            var screen = device.Run("tap QuickSyncButton");
            for (int i = 0; i < 30 && screen.Contains("[SyncPage]"); i++)
            {
                screen = device.Run("wait 1");
            }
            Assert.Contains("Label: No Incidents", device.Run("menu"));
            var incident = server.State().Result["incidents"].Single()["incident"];
            Assert.Equal("CASE-17", (string)incident["caseNumber"]);
            Assert.Equal("OPEN", (string)incident["statusCode"]);
        }
    }
}
