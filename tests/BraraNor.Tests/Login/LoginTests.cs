using AndroidDevice;
using BraraNor.Tests.Web;
using Xunit;

namespace BraraNor.Tests.Login
{
    public class LoginTests : System.IDisposable
    {
        public void Dispose()
        {
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Tests.Core.FileSettingsStore>();
        }

        [Fact]
        public void LogIn_ShowsUserAndZone_LogOut_ShowsLoginPageAgain()
        {
            using var server = new ZoneServer();
            using var device = Start(server);

            var screen = LogIn(device, "jsmith", "Safety#2024");
            Assert.DoesNotContain("[LoginPage]", screen);
            // The login starts the first sync; its page closes when the sync is done.
            for (int i = 0; i < 30 && screen.Contains("[SyncPage]"); i++)
            {
                screen = device.Run("wait 1");
            }
            screen = device.Run("menu");
            Assert.Contains("(Jordan Smith | Northwind Demo) #MenuHeader", screen);

            device.Run("tap MenuHeader");
            screen = device.Run("answer Yes-Logout");
            Assert.Contains("=== modal: Log in [LoginPage] (top)", screen);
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

            var screen = LogIn(device, user, password);
            Assert.Contains("=== modal: Log in [LoginPage] (top)", screen);
            Assert.Contains("Label #LoginErrorLabel: " + error, screen);
            device.Run("back");
            Assert.Contains("Please Tap to Login", device.Run("menu"));
        }

        /// <summary>
        /// The device pointed at the server, with the device's own settings store also when an
        /// earlier test put its file store in place (Dispose puts the file store back for the tests after).
        /// </summary>
        private static DeviceSession Start(ZoneServer server)
        {
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            return DeviceSession.Start(server.Url);
        }

        private static string LogIn(DeviceSession device, string user, string password)
        {
            device.Run("enter UserNameEntry \"" + user + "\"");
            device.Run("enter PasswordEntry " + password);
            device.Run("enter ServerUrlEntry demo.braranor.example");
            return device.Run("tap LoginButton");
        }
    }
}
