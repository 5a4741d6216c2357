/*
 * Exercises login on the simulated device against a local zone server. It covers password login
 * and logout, failed logins, a session ended on the server mid-use, single sign-on through the
 * server's identity provider, and a restart that keeps the login. A successful login starts the
 * first sync, so the tests wait through WaitForSync for its page to close before going on. Start
 * registers the device's settings store before each session. The server's recorded state is read
 * to check which tokens exist. The single sign-on test also replaces the sync page's steps to
 * count how often a refused step runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.DataProvider.Abstraction;
using BraraNor.ServiceModel;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using BraraNor.Tests.Web;
using BraraNor.ViewModel;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BraraNor.Tests.Login
{
    public class LoginTests
    {
        [Fact]
        public void LogIn_ShowsUserAndZone_LogOut_ShowsLoginPageAgain()
        {
            using var server = new ZoneServer();
            using var device = Start(server);

            var screen = LogIn(device, "jsmith", "Safety#2024");
            Assert.DoesNotContain("[LoginPage]", screen);
            // The login starts the first sync; its page closes when the sync is done.
            for (int i = 0; i < 30 && (screen.Contains("[SyncPage]") || screen.Contains("[LoginPage] (top)")); i++)
            {
                screen = device.Run("wait 1");
            }
            screen = device.Run("menu");
            Assert.Contains("(Jordan Smith | Northwind Demo) #MenuHeader", screen);

            // The menu header offers a logout, and Yes-Logout confirms it, which brings the login
            // modal back.
            device.Run("tap MenuHeader");
            screen = device.Run("answer Yes-Logout");
            Assert.Contains("=== modal: Log in [LoginPage] (top)", screen);
            // Closing the login modal with back leaves nobody logged in, so the menu asks for a
            // tap to log in.
            device.Run("back");
            Assert.Contains("Please Tap to Login", device.Run("menu"));
        }

        [Theory]
        [InlineData("", "Safety#2024", "Please complete all fields.")]
        [InlineData("jsmith", "Wrong#2024", "Invalid user name or password.")]
        public void FailedLogIn_SaysWhy_AndNobodyIsLoggedIn(string user, string password, string error)
        {
            using var server = new ZoneServer();
            using var device = Start(server);

            // An empty user name and a wrong password both keep the modal on top, with the reason
            // shown in its error label.
            var screen = LogIn(device, user, password);
            Assert.Contains("=== modal: Log in [LoginPage] (top)", screen);
            Assert.Contains("Label #LoginErrorLabel: " + error, screen);
            device.Run("back");
            Assert.Contains("Please Tap to Login", device.Run("menu"));
        }

        [Fact]
        public void RefusedTokenDuringSync_AsksForThePassword_ThenTheSyncGoesOn()
        {
            using var server = new ZoneServer();
            using var device = Start(server);
            WaitForSync(device, LogIn(device, "jsmith", "Safety#2024"));
            using (var http = new HttpClient())
            {
                // The server's admin endpoint ends the user's sessions, so the token the device
                // holds is refused at its next sync.
                http.PostAsync(server.Url + "/admin/endSessions", new StringContent("{\"username\":\"jsmith\"}")).Result.EnsureSuccessStatusCode();
            }

            device.Run("menu");
            // Finding its token refused, the sync opens the reauthenticate page instead of going
            // on.
            Assert.Contains("[ReauthenticatePage] (top)", device.Run("tap SyncButton"));
            device.Run("enter \"Enter Password\" Wrong#2024");
            var screen = device.Run("tap Continue");
            // A wrong password keeps the page open with the error shown, so the user can try
            // again.
            Assert.Contains("[ReauthenticatePage] (top)", screen);
            Assert.Contains("Label: Invalid user name or password.", screen);

            device.Run("enter \"Enter Password\" Safety#2024");
            screen = WaitForSync(device, device.Run("tap Continue"));
            // The popup opened a new session and the sync ran on to its end (its page closed).
            Assert.DoesNotContain("[ReauthenticatePage]", screen);
            Assert.DoesNotContain("[SyncPage]", screen);
            // After the earlier sessions were ended, exactly one token belongs to the user: the
            // one the popup opened.
            var sessions = server.State().Result["tokens"].Children<JProperty>();
            Assert.Single(sessions, t => (string)t.Value["username"] == "jsmith");
        }

        [Theory]
        [InlineData("jsmith", null, "(Jordan Smith | Northwind Demo) #MenuHeader")]
        [InlineData("nobody", "Single sign-on failed: No account in this zone for 'nobody'.", "Please Tap to Login")]
        public void SingleSignOn_ThroughTheIdentityProvider_AndBackThroughTheRedirectLink(string user, string alert, string menuHeader)
        {
            using var server = new ZoneServer();
            using var device = Start(server);
            device.Run("tap SsoButton");
            device.Run("enter SsoServerUrlEntry demo.braranor.example");
            var screen = device.Run("tap SsoContinueButton");
            const string browser = "to another app: android.intent.action.VIEW ";
            // The device hands the sign-in address to another app. The single line that starts
            // with the intent prefix is picked out, and the prefix is cut off.
            var signIn = screen.Split('\n').Single(l => l.StartsWith(browser)).Substring(browser.Length).Trim();

            // The browser: the user signs in at the identity provider, which sends it to the app's link.
            string link;
            // Redirects are not followed, so the first reply's Location header, which holds the
            // app's link, can be read.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                link = http.GetAsync(signIn + "&username=" + user).Result.Headers.Location.ToString();
            }
            screen = WaitForSync(device, device.Run("open " + link));
            // For a user the zone does not know, the link ends in an alert instead of a login.
            // Once it is answered, nobody is logged in and the test stops.
            if (alert != null)
            {
                Assert.Contains(alert, screen);
                device.Run("answer Okay");
            }
            Assert.Contains(menuHeader, device.Run("menu"));
            if (alert != null)
            {
                return;
            }

            // A sync step the server keeps refusing: the session is refreshed and the step run once
            // more, then the user is sent to sign in again.
            using (var db = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                // A changed assignee row is saved before the sync page opens, and that page is
                // then expected to show its continue button.
                db.Save(new Model.ActionItemAssignee { ActionItemId = 9002, ContactID = 101, Progress = "COMPLETE", Changed = true });
            }
            Assert.Contains("#ContinueSyncButton", device.Run("tap SyncButton"));
            var runs = 0;
            // The sync list is replaced on the main thread with one step. That step throws an auth
            // exception while the incremented count is below 5, so it would fail on runs 1 to 4
            // and succeed on run 5.
            MainThread.Invoke(() => ViewModelLocator.Instance.Get<SyncPageViewModel>().SyncItems =
                new[] { new SyncItemViewModel(0, "Step", () => ++runs < 5
                    ? throw new WebServiceAuthException(new BaseWebServiceResponse { responseCode = 1 })
                    : Task.CompletedTask) }.ToList());
            screen = WaitForSync(device, device.Run("tap ContinueSyncButton"));
            // Only two runs happen. After the first refusal the session is refreshed and the step
            // tried once more. The second refusal sends the user to sign in again, so the browser
            // intent appears.
            Assert.Equal(2, runs);
            Assert.Contains(browser, screen);
        }

        [Fact]
        public void RestartAfterLogin_StartsLoggedIn()
        {
            using var server = new ZoneServer();
            // Both sessions share one data directory, unique to this run, so the second start
            // finds what the first saved. The finally block removes it even when an assertion
            // fails.
            var data = Path.Combine(Path.GetTempPath(), "braranor-restart-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var device = Start(server, data))
                {
                    WaitForSync(device, LogIn(device, "jsmith", "Safety#2024"));
                }
                // The second session never logs in, so seeing the menu header proves the login was
                // kept in the data directory.
                using (var device = Start(server, data))
                {
                    Assert.DoesNotContain("[LoginPage]", device.Screen());
                    Assert.Contains("(Jordan Smith | Northwind Demo) #MenuHeader", device.Run("menu"));
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        /// <summary>
        /// Waits while the sync page is open (the sync runs).
        /// </summary>
        private static string WaitForSync(DeviceSession device, string screen)
        {
            // Returns at once when neither page shows. Otherwise it waits up to 30 seconds, and
            // either way returns the last screen read.
            for (int i = 0; i < 30 && (screen.Contains("[SyncPage]") || screen.Contains("[LoginPage] (top)")); i++)
            {
                screen = device.Run("wait 1");
            }
            return screen;
        }

        /// <summary>
        /// The device pointed at the server, with the device's own settings store also when an
        /// earlier test put its file store in place (TestApp puts the file store back for the tests after).
        /// </summary>
        private static DeviceSession Start(ZoneServer server, string dataDir = null)
        {
            // Registering here makes every session use the device's own settings store, whatever
            // an earlier test registered.
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            return DeviceSession.Start(server.Url, dataDir);
        }

        private static string LogIn(DeviceSession device, string user, string password)
        {
            // The user name is quoted so that an empty name is still passed as an argument.
            device.Run("enter UserNameEntry \"" + user + "\"");
            device.Run("enter PasswordEntry " + password);
            device.Run("enter ServerUrlEntry demo.braranor.example");
            return device.Run("tap LoginButton");
        }
    }
}
