/*
 * Runs one full inspection on the device: it picks a contractor, records safe observations by tap
 * and by long press, fills in the required field and then finishes and syncs. At the end it checks
 * that the server received the custom field text and one observation per subcategory, with the
 * counts that were entered.
 */
using System.Linq;
using AndroidDevice;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Checklist
{
    public class ChecklistTests
    {
        [Fact]
        public void SafeTapsAndALongPressCount_AreTotalled_FinishNeedsTheRequiredField_ThenFinishAndSyncUploadsThem()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            Assert.Contains("[CheckListPage] (top)", ZoneServer.StartInspection(device, "Harbor View Tower"));

            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap Fall protection");
            device.Run("tap SafeButton @ Ladders");
            // A long press asks for a count, and the answer of 4 is added to the single tap on
            // Ladders, which gives "(5,0)".
            device.Run("longpress SafeButton @ Guardrails");
            var screen = device.Run("answer 4");
            Assert.Contains("group: Fall protection | (5,0)", screen);
            Assert.Contains("- Guardrails | [4] #SafeButton", screen);

            // Finishing is refused while the required field is empty; carriage returns are
            // stripped so the expected text matches on any line ending.
            Assert.Contains("Please complete all required fields.\nCrew foreman", device.Run("tap Finished").Replace("\r", ""));
            device.Run("answer Okay");
            device.Run("enter (Required) Sam Lee");
            Assert.Contains("Safe Observations: 5", device.Run("tap Finished"));
            device.Run("tap FinishAndSyncButton");
            screen = device.Run("tap QuickSyncButton");
            // Polls at most 30 times, one second apart, while the sync page or the login page is
            // still on top.
            for (int i = 0; i < 30 && (screen.Contains("[SyncPage]") || screen.Contains("[LoginPage] (top)")); i++)
            {
                screen = device.Run("wait 1");
            }

            var state = server.State().Result;
            Assert.Equal("Sam Lee", (string)state["inspections"].Single()["body"]["customData"][0]["text"]);
            Assert.Equal(new[] { ("Ladders", 1), ("Guardrails", 4) },
                state["observations"].Select(o => ((string)o["safetySubCategoryLabel"], (int)o["count"])));
        }
    }
}
