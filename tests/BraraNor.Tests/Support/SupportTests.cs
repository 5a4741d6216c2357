/*
 * Exercises the support features: an end-to-end problem report sent from a device session to a
 * ZoneServer, the support screen when signed out, app version comparison, and the contact form's
 * required-field check. The end-to-end test drives the UI with text commands. It then reads the
 * server's recorded state and downloads one attachment over HTTP to look inside it.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using BraraNor.ViewModel;
using Xunit;

namespace BraraNor.Tests.Support
{
    public class SupportTests
    {
        [Fact]
        public async Task ReportAProblem_CreatesTicket_WithTheZippedDatabaseAttached()
        {
            // The device session is started from this server, and both are disposed when the test
            // ends.
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();

            device.Run("menu");
            device.Run("tap Support");
            // Opening the form shows the From entry already filled with the signed-in user's name.
            Assert.Contains("Entry (Your name here): Jordan Smith", device.Run("tap Report a Problem"));
            device.Run("enter Subject \"Sync fails\"");
            device.Run("enter \"Phone number\" 555-0101");
            device.Run("tap Required");
            device.Run("enter TextField \"Sync stops at checklists.\"");
            device.Run("tap Save");
            var screen = device.Run("tap Send");
            // Sending completes asynchronously, so the screen is polled once a second for up to 30
            // tries before the alert is asserted.
            for (int i = 0; i < 30 && !screen.Contains("alert \"Message Sent\""); i++)
            {
                screen = device.Run("wait 1");
            }
            Assert.Contains("alert \"Message Sent\"", screen);

            // Single requires exactly one ticket, so a duplicate send would fail here.
            var ticket = (await server.State())["tickets"].Single();
            Assert.Equal("jsmith", (string)ticket["request"]["username"]);
            Assert.Equal("SUPPORT", (string)ticket["request"]["issueType"]);
            Assert.Equal("Sync stops at checklists.", (string)ticket["request"]["description"]);
            // The attachments must arrive in this order, because the lookup below takes index 1 as
            // the database zip.
            Assert.Equal(new[] { "log.txt", "lexdb.zip", "images.zip" }, ticket["attachments"].Select(a => (string)a["filename"]));
            using var client = new HttpClient();
            var zip = await client.GetStreamAsync(server.Url + "/files/" + ticket["attachments"][1]["fileId"]);
            Assert.Contains(new ZipArchive(zip).Entries, e => e.Name == "Project.json");
        }

        [Fact]
        public void SignedOut_SupportDoesNotOfferChangePassword()
        {
            using var server = new ZoneServer();
            // Unlike the logged-in path, the Android settings store is registered by hand and the
            // server URL is passed straight to the session.
            Xamarin.Forms.DependencyService.Register<ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            using var device = DeviceSession.Start(server.Url);

            // After going back from the opening screen, the support page must not offer Change
            // Password while no one is signed in.
            Assert.DoesNotContain("Change Password", device.Run("back"));
        }

        [Theory]
        [InlineData("1.0.0", "1.2.0", -1)]
        [InlineData("1.10", "1.9", 1)]
        [InlineData("2.1", "2.1.0", 0)]
        public void VersionsCompareByNumberPartByPart(string installed, string latest, int sign)
        {
            // Only the sign is compared. For example, "1.10" against "1.9" gives 1 because the
            // parts are compared as numbers (10 > 9), and "2.1" equals "2.1.0", so a trailing zero
            // part changes nothing.
            Assert.Equal(sign, Math.Sign(new AppVersionComparer().Compare(installed, latest)));
        }

        [Theory]
        [InlineData(SupportContactMode.Feedback, "", "Feedback", "", "", "From,Enter feedback here")]
        [InlineData(SupportContactMode.Issue, "Pat", "Crash", "", "It crashed.", "Phone or Email")]
        [InlineData(SupportContactMode.Issue, "Pat", "", "555-0101", "It crashed.", "Subject")]
        public void SendIsRefused_UntilTheRequiredFieldsAreFilled(SupportContactMode mode, string from, string subject, string phone, string body, string missing)
        {
            var page = new TestNavigation();
            var form = new SupportContactViewModel(mode, null) { NavigationDelegate = page, From = from, Subject = subject, Phone = phone };
            form.BodyViewModel.Value = body;

            form.SendCommand.Execute(null);

            // The single alert lists each missing field on its own line. With Feedback mode and
            // nothing filled, both From and the feedback body are reported; with Issue mode, only
            // the one unfilled field is reported.
            Assert.Equal(missing.Split(','), page.Alerts.Single().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
