using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using BraraNor.Tests.Web;
using BraraNor.ViewModel;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BraraNor.Tests.Sync
{
    /// <summary>
    /// The sync page on the device: the first sync after login, the menu's Sync button, Quick sync,
    /// Continue and Retry, each run through MainActivity's BackgroundSyncService.
    /// </summary>
    public class SyncTests
    {
        [Fact]
        public async Task FullSync_AfterLogIn_StoresTheZonesData()
        {
            using var server = new ZoneServer();
            using var device = LogIn(server);
            var state = await server.State();

            using (var db = ServiceLocator.Current.Get<IProjectProvider>(true))
            {
                // The projects jsmith inspects.
                var mine = state["projects"].Where(p => p["inspectorIDs"].Values<int>().Contains(LoginService.Instance.CurrentAccount.ContactId.Value));
                Assert.Equal(Sorted(mine, "title"), db.SelectAll().Select(p => p.title).OrderBy(n => n));
            }
            using (var db = ServiceLocator.Current.Get<ICompanyProvider>(true))
            {
                Assert.Equal(Sorted(state["contractors"], "name"), db.SelectAll().Select(c => c.Name).OrderBy(n => n));
            }
            using (var db = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            {
                Assert.Equal(Sorted(state["inspectionTypes"], "label"), db.SelectByParentId(0).Select(t => t.label).OrderBy(n => n));
            }
            Assert.Matches(@"Label: Last sync \d+ seconds ago", OpenMenu(device));
        }

        [Fact]
        public void SyncSteps_RunByPriority_AndQuickSyncRunsOnlyTheUploads()
        {
            using var server = new ZoneServer();
            using var device = LogIn(server);
            // A progress change not yet sent: the page offers Quick sync and Continue instead of starting.
            using (var db = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                db.Save(new Model.ActionItemAssignee { ActionItemId = 9002, ContactID = 101, Progress = "COMPLETE", Changed = true });
            }

            Assert.Equal(new[] { 0, 2 }, Sync(device, "QuickSyncButton"));
            Assert.Equal(new[] { 0, 2, 6, 9, 11 }, Sync(device, "ContinueSyncButton"));
        }

        [Fact]
        public void ServerUnreachable_SyncFailsWithTheConnectionMessage_RetryWorksOnceItIsBack()
        {
            using var server = new ZoneServer();
            using var device = LogIn(server);

            SettingsService.Instance.EndpointUrlRoot = ClosedPort();
            OpenMenu(device);
            var screen = device.Run("tap SyncButton");
            Assert.Contains("Label: No connection to the server is available. Please try again later.", screen);
            Assert.Contains("[Retry]", screen);
            Assert.True(SettingsService.Instance.LastSyncFailed);

            SettingsService.Instance.EndpointUrlRoot = server.Url;
            Assert.DoesNotContain("[SyncPage]", device.Run("tap Retry"));
            Assert.False(SettingsService.Instance.LastSyncFailed);
        }

        /// <summary>
        /// Opens the sync page, puts steps that record their priority in place of its own, taps the
        /// button and returns the priorities in the order they ran.
        /// </summary>
        private static List<int> Sync(DeviceSession device, string button)
        {
            OpenMenu(device);
            Assert.Contains("#" + button, device.Run("tap SyncButton"));
            var ran = new List<int>();
            var page = ViewModelLocator.Instance.Get<SyncPageViewModel>();
            MainThread.Invoke(() => page.SyncItems = new[] { 9, 2, 11, 0, 6 }
                .Select(p => new SyncItemViewModel(p, "Step " + p, () => { ran.Add(p); return Task.CompletedTask; }))
                .ToList());
            Assert.DoesNotContain("[SyncPage]", device.Run("tap " + button));
            return ran;
        }

        private static IEnumerable<string> Sorted(IEnumerable<JToken> rows, string name) => rows.Select(r => (string)r[name]).OrderBy(n => n);

        private static string OpenMenu(DeviceSession device) => device.Screen().Contains("#SyncButton") ? device.Screen() : device.Run("menu");

        /// <summary>
        /// A loopback address nothing listens on, as when the server is down.
        /// </summary>
        private static string ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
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
