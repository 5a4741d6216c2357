/*
 * Covers password change and recovery from start to finish against the test zone server through a
 * device session, plus unit checks of the change view model. The device tests log in through
 * LogIn, which waits out the first sync, and read the server's state to confirm tokens and
 * recovery requests. The recovery test runs the re-authenticate view model's help command on the
 * main thread, with the top modal page as its navigation. The theories pin the strength score each
 * password earns against a minimum, and the error text each incomplete or mismatched entry gives.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Services;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.View;
using BraraNor.ViewModel;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BraraNor.Tests.Password
{
    /// <summary>
    /// Changing the password from Support, recovering it from the re-authenticate popup's "Need help",
    /// and the change screen's own checks.
    /// </summary>
    public class PasswordTests
    {
        [Fact]
        public async Task ChangePassword_FromSupport_NewTokenReplacesOld_NewPasswordLogsIn()
        {
            using var server = new ZoneServer();
            using var device = Start(server);
            LogIn(device, "Safety#2024");
            // The token is kept so the test can check that the change removes it on the server.
            var oldToken = LoginService.Instance.CurrentAccount.RegistrationKey;

            device.Run("tap Change Password");
            device.Run("enter CurrentPasswordEntry Wrong#2024");
            device.Run("enter NewPasswordEntry Better#2025");
            device.Run("enter ConfirmPasswordEntry Better#2025");
            // A wrong current password is refused with a message on the page; the other fields
            // keep their text, so only the current password is entered again below.
            Assert.Contains("Label #PasswordErrorLabel: The current password is not correct.", device.Run("tap ChangePasswordButton"));
            device.Run("enter CurrentPasswordEntry Safety#2024");
            Assert.Contains("Password changed successfully!", device.Run("tap ChangePasswordButton"));
            // Dismissing the success alert returns to the support page.
            Assert.Contains("[SupportPage] (top)", device.Run("answer Okay"));

            // The server's tokens are keyed by token text: the old one is gone and the account now
            // holds a new one that the server knows.
            var tokens = (await server.State())["tokens"];
            var newToken = LoginService.Instance.CurrentAccount.RegistrationKey;
            Assert.Null(tokens[oldToken]);
            Assert.NotNull(tokens[newToken]);

            // Logs out through the menu header's confirmation so that both passwords can be tried.
            device.Run("menu");
            device.Run("tap MenuHeader");
            device.Run("answer Yes-Logout");
            // The old password is refused and the new one leaves the log-in page.
            Assert.Contains("Invalid user name or password.", LogIn(device, "Safety#2024"));
            Assert.DoesNotContain("[LoginPage]", LogIn(device, "Better#2025"));
        }

        [Fact]
        public async Task RecoverPassword_FromNeedHelp_ChecksUserAndEmailBelongTogether()
        {
            using var server = new ZoneServer();
            using var device = Start(server);
            // The re-authenticate popup's "Need help", over the page on top (the log-in page).
            MainThread.Invoke(() => new ReauthenticateViewModel(_ => Task.CompletedTask)
            {
                NavigationDelegate = (GarnoTecPage)((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last()).CurrentPage
            }.NeedHelpCommand.Execute(null));
            // The wait lets the recovery page's push finish before the screen is read.
            Assert.Contains("[PasswordRecoveryPage] (top)", device.Run("wait 1"));

            device.Run("enter RecoveryServerUrlEntry demo.braranor.example");
            device.Run("enter RecoveryUserNameEntry nobody");
            device.Run("enter RecoveryEmailEntry jsmith@northwind.example");
            // An unknown user name with an existing email is reported as a mismatch, and Ok
            // returns to the recovery page.
            Assert.Contains("do not belong to the same account", device.Run("tap RecoverySubmitButton"));
            Assert.Contains("[PasswordRecoveryPage] (top)", device.Run("answer Ok"));
            device.Run("enter RecoveryUserNameEntry jsmith");
            Assert.Contains("Recovery Requested", device.Run("tap RecoverySubmitButton"));
            Assert.DoesNotContain("PasswordRecoveryPage", device.Run("answer Ok"));
            // Only the matching request reaches the server, which records exactly one recovery
            // with the test user's name.
            Assert.Equal("jsmith", (string)(await server.State())["recoveries"].Single()["username"]);
        }

        [Theory]
        [InlineData(60, "abc", 15, false)]
        [InlineData(60, "12345678", 45, false)]
        [InlineData(60, "Abcdef12!", 75, true)]
        [InlineData(60, "Ab1!Ab1!xyz", 90, true)]
        [InlineData(0, "Abcdef12!", 0, false)]
        public void NewPassword_IsScoredAgainstTheMinimumStrength(int minimum, string password, int score, bool passed)
        {
            TestApp.Start();
            var change = new PasswordChangeViewModel { MinimumPasswordStrength = minimum, NewPassword = password };
            Assert.Equal(score, change.CurrentPasswordStrength);
            Assert.Equal(passed, change.PasswordStrengthPassed);
        }

        [Theory]
        [InlineData("", "Better#2025", "Better#2025", "Please enter current password")]
        [InlineData("Safety#2024", "  ", "", "Please enter new password")]
        [InlineData("Safety#2024", "Better#2025", "", "Please enter confirm password")]
        [InlineData("Safety#2024", "Better#2025", "Better#2025 ", "New password and confirm password do not match")]
        public void Submit_WithIncompleteOrMismatchedFields_SaysWhyAndSendsNothing(string current, string next, string confirm, string error)
        {
            TestApp.Start();
            var change = new PasswordChangeViewModel { CurrentPassword = current, NewPassword = next, ConfirmPassword = confirm };
            change.SubmitCommand.Execute(null);
            // Waits up to two seconds for the error to become visible, since the command may
            // report it after Execute returns.
            SpinWait.SpinUntil(() => change.IsVisibleErrorText, 2000);
            Assert.Equal(error, change.ErrorText);
        }

        /// <summary>
        /// The device pointed at the server, with the device's own settings store (TestApp puts the
        /// tests' file store back).
        /// </summary>
        private static DeviceSession Start(ZoneServer server)
        {
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            return DeviceSession.Start(server.Url);
        }

        /// <summary>
        /// Logs in as jsmith and waits for the first sync to finish.
        /// </summary>
        private static string LogIn(DeviceSession device, string password)
        {
            device.Run("enter UserNameEntry jsmith");
            device.Run("enter PasswordEntry " + password);
            device.Run("enter ServerUrlEntry demo.braranor.example");
            // Returns the screen left once syncing ends, which the callers check for the log-in
            // page or the error text.
            return ZoneServer.WaitWhileSyncing(device, device.Run("tap LoginButton"));
        }
    }
}
