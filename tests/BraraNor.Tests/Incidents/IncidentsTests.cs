/*
 * Drives a simulated device, logged in to a local zone server, through the life of one incident.
 * The form refuses a save until its required fields are filled. Photos taken in the gallery are
 * counted on the form and in the list. A quick sync then uploads the incident and its files and
 * empties the local list, and the server's recorded state is read to check what arrived.
 */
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
        /// No zone settings cached, for the tests after.
        /// </summary>
        public void Dispose()
        {
            // The zone settings live in one shared instance for the whole process, so this test's
            // settings would otherwise still be loaded when the next test starts.
            ZoneSettings.Instance.ClearCache();
        }

        [Fact]
        public void NewIncident_NeedsItsRequiredFields_TakesPhotosInTheGallery_IsListedWithTheirCount_AndTheSyncUploadsAndRemovesIt()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            device.Run("menu");
            device.Run("tap Incidents");
            device.Run("tap New Incident");
            // The photo is written next to the device's data directory, not inside it. Its bytes
            // are compared at the end with the file the server received.
            var photo = System.IO.Path.Combine(device.DataDir, "..", "incident.jpg");
            System.IO.File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2 });
            Assert.Contains("[ImageGalleryPage] (top)", device.Run("tap Attachments"));
            device.Run("tap Add Photo");
            device.Run("tap PhotoTake");
            // Carriage returns are removed so that the expected text matches with either line
            // ending.
            Assert.Contains("Grid:\n  - item 1\n", device.Run("photo " + photo).Replace("\r", ""));
            Assert.Contains("[PhotoViewPage] (top)", device.Run("tap item 1"));
            device.Run("back");
            device.Run("tap Add Photo");
            device.Run("tap PhotoTake");
            device.Run("photo " + photo);
            Assert.Contains("Label: 2 Photos", device.Run("tap Finish"));

            // With nothing chosen, Save lists all three required fields in this order. The alert
            // must be answered before the form takes more taps.
            Assert.Contains("Please complete all required fields.\nProject*\nContractor*\nStatus*", device.Run("tap Save").Replace("\r", ""));
            device.Run("answer Okay");
            device.Run("tap Required");
            device.Run("tap Harbor View Tower");
            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap Required");
            device.Run("tap Open");
            device.Run("enter Optional CASE-17");
            Assert.Matches(@"- CASE-17 \| Harbor View Tower \| .* \| Open \| 2\n", device.Run("tap Save").Replace("\r", ""));

            device.Run("menu");
            device.Run("tap SyncButton");
            var screen = device.Run("tap QuickSyncButton");
            // The sync page stays open while the sync runs, so the screen is polled once a second,
            // at most 30 times, until the page has closed.
            for (int i = 0; i < 30 && screen.Contains("[SyncPage]"); i++)
            {
                screen = device.Run("wait 1");
            }
            Assert.Contains("Label: No Incidents", device.Run("menu"));
            var uploaded = server.State().Result["incidents"].Single();
            var incident = uploaded["incident"];
            Assert.Equal("CASE-17", (string)incident["caseNumber"]);
            Assert.Equal("OPEN", (string)incident["statusCode"]);
            // Only the first file is looked up. Both uploads came from the same photo, and the
            // file's data arrives Base64-encoded.
            var file = server.State().Result["files"][(string)uploaded["files"].First()];
            Assert.Equal(2, uploaded["files"].Count());
            Assert.Equal(System.IO.File.ReadAllBytes(photo), System.Convert.FromBase64String((string)file["data"]));
        }
    }
}
