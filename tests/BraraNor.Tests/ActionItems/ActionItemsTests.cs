/*
 * Exercises action items end to end, with a device session driven by text commands against a local
 * zone server. Each test signs in and waits out the first sync, acts on the device's screens or on
 * the server's admin endpoints, and then checks either the rendered screen text or the server's
 * state. SignIn registers the settings store before the session starts and then calls LogIn.
 * AddActionItem creates items on the server so that push notifications have something real to
 * point at.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraNor.Tests.ActionItems
{
    /// <summary>
    /// Action items on the device, signed in as jsmith (contact 101), after the first sync.
    /// </summary>
    public class ActionItemsTests
    {
        [Fact]
        public async Task ChangedProgress_IsSentByTheNextSync()
        {
            using var server = new ZoneServer();
            using var device = SignIn(server);

            // Opens the seeded item from the action item list and changes its progress through the
            // picker; the picker's label is expected to read "(Complete)" before the change is
            // saved.
            device.Run("menu");
            device.Run("tap Action Items");
            device.Run("tap Replace damaged guardrail on level 2");
            device.Run("tap Not started");
            Assert.Contains("(Complete)", device.Run("tap Complete"));
            Assert.Contains("Replace damaged guardrail on level 2 | Section near the east stair is bent and loose. | Complete", device.Run("tap Save"));
            // The change is only stored on the phone until a sync runs, so the menu is expected to
            // count it as one pending item.
            Assert.Contains("1 items to sync", device.Run("menu"));

            device.Run("tap SyncButton");
            // WaitWhileSyncing is given the screen returned by the tap, so the check on server
            // state below runs only after the upload has finished.
            ZoneServer.WaitWhileSyncing(device, device.Run("tap ContinueSyncButton"));

            // The server keeps progress per assignee, so the check finds contact 101's entry on
            // item 9001 rather than reading a field on the item itself.
            var item = (await server.State())["actionItems"].First(a => (int)a["id"] == 9001);
            Assert.Equal("COMPLETE", (string)item["assignee"].First(a => (int)a["contactID"] == 101)["progress"]);
        }

        [Fact]
        public async Task Push_IsDroppedSignedOut_OpensNothingWithoutAnItem_AndOpensTheListOfANewItem()
        {
            using var server = new ZoneServer();
            // The settings store has to be registered before DeviceSession.Start, as SignIn also
            // does; this test starts the session by hand because it needs a push to arrive before
            // login.
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            using var device = DeviceSession.Start(server.Url);

            // A push that arrives while signed out must produce no notification at all.
            Assert.DoesNotContain("notification", device.Run("push actionItemID=9001 title=Early"));
            LogIn(device);

            // An item id of none gives a notification with no item behind it, and tapping it is
            // expected not to open the list page.
            device.Run("push actionItemID=none title=Reminder");
            Assert.DoesNotContain("[ActionItemsListPage]", device.Run("tap Reminder"));

            // A reminder left untapped: the item's notification replaces it and opens the item, not the reminder.
            device.Run("push actionItemID=none title=Reminder");
            // The item is created on the server first, so the push below carries a real id that
            // the device can download.
            var id = await AddActionItem(server, "Fence the excavation");
            device.Run("push actionItemID=" + id + " title=\"New action item\"");
            var screen = device.Run("tap New action item");
            Assert.Contains("[ActionItemsListPage] (top)", screen);
            Assert.Contains("Fence the excavation", screen);

            // An item that cannot be downloaded (the session has ended) is still announced.
            using (var client = new HttpClient())
            {
                // Ending every session for the signed-in user on the server means the device can
                // no longer download the item that the next push names.
                await client.PostAsync(server.Url + "/admin/endSessions", new StringContent("{\"username\":\"jsmith\"}", Encoding.UTF8, "application/json"));
            }
            Assert.Contains("notification 0: Unreachable item", device.Run("push actionItemID=" + id + " title=\"Unreachable item\""));
        }

        [Fact]
        public async Task Push_WithNoActivityAlive_DownloadsTheItem_AndItsNotificationOpensTheList()
        {
            using var server = new ZoneServer();
            using var device = SignIn(server);
            var id = await AddActionItem(server, "Fence the excavation");
            device.Run("back");

            // The notification's text comes from the push title, and once the item has been
            // downloaded, tapping the notification shows it.
            Assert.Contains("notification 0: New action item", device.Run("push actionItemID=" + id + " title=\"New action item\""));
            Assert.Contains("Fence the excavation", device.Run("tap New action item"));
        }

        private static DeviceSession SignIn(ZoneServer server)
        {
            // Same order as in the push test: register the store, start the session, then log in.
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            var device = DeviceSession.Start(server.Url);
            LogIn(device);
            return device;
        }

        /// <summary>
        /// Logs in as jsmith and waits for the first sync to end.
        /// </summary>
        private static void LogIn(DeviceSession device)
        {
            device.Run("enter UserNameEntry jsmith");
            device.Run("enter PasswordEntry Safety#2024");
            device.Run("enter ServerUrlEntry demo.braranor.example");
            // Login starts the first sync, so the call returns only after the sync screens have
            // cleared.
            ZoneServer.WaitWhileSyncing(device, device.Run("tap LoginButton"));
        }

        /// <summary>
        /// A new action item for jsmith, added on the server as its operator does; returns its id.
        /// </summary>
        private static async Task<int> AddActionItem(ZoneServer server, string title)
        {
            // Builds the same JSON shape the server stores: an open item created by contact 102,
            // with contact 101 as its only assignee at NOT_STARTED.
            var item = new JObject
            {
                ["createdByID"] = 102, ["createdByName"] = "Alex Kim", ["title"] = title, ["status"] = "OPEN", ["targetDate"] = "2027-02-01T00:00:00Z",
                ["assignee"] = new JArray(new JObject { ["contactID"] = 101, ["progress"] = "NOT_STARTED" })
            };
            using (var client = new HttpClient())
            {
                var reply = await client.PostAsync(server.Url + "/admin/actionItems", new StringContent(item.ToString(), Encoding.UTF8, "application/json"));
                // The new id is read from the reply body; the reply's status is not checked.
                return (int)JObject.Parse(await reply.Content.ReadAsStringAsync())["id"];
            }
        }
    }
}
