using System;
using System.Linq;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraNor.Tests.Forms
{
    /// <summary>
    /// A JHA form filled on the device, saved on the phone and sent by the next sync.
    /// </summary>
    public class FormsTests
    {
        [Fact]
        public async Task JhaForm_SavedWithItsRequiredAnswers_IsSentByTheNextSync()
        {
            using var server = new ZoneServer();
            using var device = LogIn(server);
            device.Run("menu");
            device.Run("tap JHA");
            device.Run("tap Start New");
            Assert.Contains("alert \"Required Fields\"", device.Run("tap SaveForm"));
            device.Run("answer Okay");

            Pick(device, "project", "Harbor View Tower");
            // A crew picked for one project is dropped when the project changes.
            WaitWhile(device.Run("tap crew"), device, "[MultiItemSelectPage]", "- Summit Scaffolding");
            device.Run("tap Summit Scaffolding");
            device.Run("tap PopupSaveButton");
            Pick(device, "project", "Riverside Clinic");
            device.Run("tap task");
            device.Run("enter TextField Pour concrete");
            device.Run("tap CommentSaveButton");
            Pick(device, "risk", "Medium");
            Pick(device, "tools", "4");
            Pick(device, "briefing", "2");
            Assert.Contains("Label: 4.00", device.Screen());
            var screen = device.Run("tap SaveForm");
            Assert.Contains("group: Not Synced", screen);

            device.Run("menu");
            device.Run("tap SyncButton");
            // The sync runs on a worker thread; the JHA list on screen is refilled on the UI thread.
            screen = device.Run("tap QuickSyncButton");
            Assert.DoesNotContain("the app crashed", screen);
            WaitWhile(screen, device, "[SyncPage]");
            var form = (await server.State())["forms"].Single()["form"];
            Assert.Equal("fd-jha-1", (string)form["formDefinitionId"]);
            Assert.Equal("M", (string)form["responses"]["risk"]["value"]);
            Assert.Empty(form["responses"]["crew"]["value"] ?? new JArray());
            Assert.Equal("4.00", (string)form["responses"]["readiness"]["value"]);
            device.Run("menu");
            Assert.DoesNotContain("Not Synced", device.Run("tap JHA"));
        }

        private static void Pick(DeviceSession device, string element, string item)
        {
            // The picker fills its list a moment after it opens.
            WaitWhile(device.Run("tap " + element), device, "[SimpleItemSelectPage]", "- " + item);
            device.Run("tap " + item);
        }

        private static string WaitWhile(string screen, DeviceSession device, string shown, string missing = null)
        {
            for (int i = 0; i < 60 && screen.Contains(shown) && (missing == null || !screen.Contains(missing + Environment.NewLine)); i++)
            {
                screen = device.Run("wait 0.5");
            }
            return screen;
        }

        /// <summary>
        /// Logs jsmith in on the device, as LoginTests does, and waits for the first sync's page to close.
        /// </summary>
        private static DeviceSession LogIn(ZoneServer server)
        {
            return server.StartLoggedIn();
        }
    }
}
