/*
 * Starts a device session with no server and reads the rendered screen text to check the first-run
 * layout. The login modal sits on top of the support page, and once it is dismissed the menu
 * drawer shows a login prompt and the main sections.
 */
using AndroidDevice;
using Xunit;

namespace BraraNor.Tests.StartUp
{
    public class StartTests
    {
        [Fact]
        public void FreshInstall_ShowsLoginOverSupport_AndTheMenuDrawer()
        {
            // Null is passed where other tests pass a server URL, so no server backs this session.
            using var device = DeviceSession.Start(null);

            var screen = device.Screen();
            Assert.Contains("=== page: Support [SupportPage]", screen);
            Assert.Contains("Help Topics", screen);
            Assert.Contains("=== modal: Log in [LoginPage] (top)", screen);
            Assert.Contains("Entry #UserNameEntry", screen);
            Assert.Contains("[Log in] #LoginButton", screen);

            // Back closes the login modal first, and only then does "menu" open the drawer, whose
            // screen text Run returns.
            device.Run("back");
            screen = device.Run("menu");
            Assert.Contains("=== menu: Menu [MenuPage] (top)", screen);
            Assert.Contains("Please Tap to Login", screen);
            foreach (var row in new[] { "Label: Inspections", "Label: Issues", "Label: Action Items", "Label: Support" })
            {
                Assert.Contains(row, screen);
            }
        }
    }
}
