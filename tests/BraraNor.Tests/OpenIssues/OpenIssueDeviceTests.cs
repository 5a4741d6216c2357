/*
 * Drives a device session against a test zone server from log-in to sync. A second registration of
 * the same user uploads an inspection with an unsafe observation through the JSON service. The
 * device refreshes its open issues list until that issue appears, checks the detail page, marks
 * the issue corrected with a photo and syncs. The server's state is then read back for the
 * correction codes, the contact and the photo bytes. The upload runs only after the device's first
 * sync, so the issue can arrive only through the list's Refresh; WaitForSync polls the screen text
 * while the sync page shows.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Tests.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraNor.Tests.OpenIssues
{
    /// <summary>
    /// An open issue on the device: downloaded by Refresh, corrected with a photo, and sent by the next sync.
    /// </summary>
    public class OpenIssueDeviceTests
    {
        [Fact]
        public async Task Refresh_DownloadsTheIssueWithTheFieldsItsPageShows_CorrectionWithPhotoIsSentByTheNextSync()
        {
            using var server = new ZoneServer();
            Xamarin.Forms.DependencyService.Register<BraraNor.Utility.ISettingsStore, BraraNor.Droid.Implementations.SettingsStore>();
            using var device = DeviceSession.Start(server.Url);
            device.Run("enter UserNameEntry jsmith");
            device.Run("enter PasswordEntry Safety#2024");
            device.Run("enter ServerUrlEntry demo.braranor.example");
            // Tapping log-in starts the first sync; waiting it out keeps later taps from landing
            // on the sync page.
            WaitForSync(device, device.Run("tap LoginButton"));
            // Uploaded after the device has synced, so the issue is not yet on the device, which
            // the next assertion checks before Refresh.
            var issueId = await UploadUnsafeObservation(server);

            device.Run("menu");
            var screen = device.Run("tap Issues");
            Assert.DoesNotContain("#" + issueId, screen);
            screen = device.Run("tap OpenIssuesRefresh");
            // Polls up to 20 half-second waits, about ten seconds, and stops as soon as the row
            // with the issue's id and category text shows; the count assertion below fails if it
            // never does.
            for (int i = 0; i < 20 && !screen.Contains("#" + issueId + " | Harness and lanyard"); i++)
            {
                screen = device.Run("wait 0.5");
            }
            Assert.Contains("Label #OpenIssuesCount: 1 open 0 resolved", screen);

            // Carriage returns are stripped so the comparison ignores line endings; each label is
            // followed by the value the upload set: antecedent, severity, assignee type and
            // contact, action, due date, recommendation and the custom number 4.
            Assert.Contains("Antecedent\nLabel: Rushing\nLabel: Severity\nLabel: High\nLabel: Assigned To\nLabel: Contractor\nLabel: Assigned To Contact\nLabel: Jordan Smith\n"
                + "Label: Action Required\nLabel: Repair\nLabel: Due Date\nLabel: Jan 15 2027\nLabel: Recommendation\nLabel: Tie off\nLabel: Workers exposed\nLabel: 4",
                device.Run("tap #" + issueId).Replace("\r", ""));
            // The three Optional pickers below choose, in order, who corrected the issue, the
            // contact and the action taken; the server check at the end expects them as INSPECTOR,
            // contact 101 and ITEM_REPLACED.
            device.Run("tap CorrectedChoiceLabel");
            // The file is deleted at the end of the test, after its bytes are compared with what
            // the server received.
            var photo = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
            device.Run("photo " + photo);
            device.Run("tap CorrectedPhotoButton");
            device.Run("tap PhotoTake");
            device.Run("tap Optional");
            device.Run("tap Inspector");
            device.Run("tap Optional");
            device.Run("tap Smith, Jordan");
            device.Run("tap Optional");
            device.Run("tap Item replaced");
            // Saving the correction moves the issue from the open count to the resolved count.
            Assert.Contains("Label #OpenIssuesCount: 0 open 1 resolved", device.Run("tap Save"));

            device.Run("menu");
            device.Run("tap SyncButton");
            // The sync must finish before the server's state is read, or the correction may not be
            // there yet.
            WaitForSync(device, device.Run("tap ContinueSyncButton"));
            // The observation is picked by the id the upload returned; Single fails unless exactly
            // one matches.
            var issue = (await server.State())["observations"].Single(o => (int)o["id"] == issueId);
            // Contact 101 is the same contact id the upload assigned, so picking the name on the
            // device maps back to it.
            Assert.Equal((true, "ITEM_REPLACED", "INSPECTOR", 101),
                ((bool)issue["corrected"], (string)issue["actionTakenCode"], (string)issue["correctedByCode"], (int)issue["correctedByContactID"]));
            // correctedImages holds keys into the server's files, whose data field is base64.
            var sentPhoto = (string)(await server.State())["files"][(string)issue["correctedImages"].Single()]["data"];
            Assert.Equal(System.IO.File.ReadAllBytes(photo), System.Convert.FromBase64String(sentPhoto));
            System.IO.File.Delete(photo);
        }

        /// <summary>
        /// Another phone of jsmith uploads an active inspection with an unsafe observation (antecedent, action, assignee, due date,
        /// recommendation and a custom value): the server's new open issue.
        /// </summary>
        private static async Task<int> UploadUnsafeObservation(ZoneServer server)
        {
            // The base address ends in a slash, so the relative service paths are appended to it
            // rather than replacing its last segment.
            using var http = new HttpClient { BaseAddress = new System.Uri(server.Url + "/service/json/") };
            // Local helper: posts the body as string content and parses the response body as a
            // JSON object.
            async Task<JObject> Post(string path, string body) => JObject.Parse(await (await http.PostAsync(path, new StringContent(body))).Content.ReadAsStringAsync());
            // Registers under a different device id to get a token of its own for the same user.
            var token = (string)(await Post("UserService/register", "{username:'jsmith',password:'Safety#2024',zoneURL:'demo.braranor.example',deviceID:'other'}"))["token"];
            // Every later call carries the token in this header with the "TOKEN " prefix.
            http.DefaultRequestHeaders.Add("snt-authorization", "TOKEN " + token);
            // The observation goes into an inactive inspection, and activating it afterwards turns
            // the observation into an open issue on the server.
            var inspection = (int)(await Post("InspectionService/createInactive", "{projectID:500,inspectionTypeID:1}"))["id"];
            // insertObservations takes an array; the returned id is the observation's, which the
            // device shows as the issue number.
            var issue = (int)(await Post("InspectionService/insertObservations",
                "[{inspectionID:" + inspection + ",categoryID:112,safe:false,severityCode:'HIGH',comments:'No harness',antecedentCode:'RUSHING',actionRequiredCode:'REPAIR',"
                + "assignedToCode:'CONTRACTOR',assignedToContactID:101,dueDate:'2027-01-15',recommendationComments:'Tie off',customData:[{customDataType:'CUSTOM_DATA_NUMERIC_1',number:4}]}]"))["id"];
            // The activate call's body is the bare inspection id.
            await Post("InspectionService/activate", inspection.ToString());
            return issue;
        }

        /// <summary>
        /// Polls up to 30 one-second waits while the screen still shows the sync page, and returns
        /// the last screen; if no sync page is showing, it returns the given screen at once.
        /// </summary>
        private static string WaitForSync(DeviceSession device, string screen)
        {
            for (int i = 0; i < 30 && screen.Contains("[SyncPage]"); i++)
            {
                screen = device.Run("wait 1");
            }
            return screen;
        }
    }
}
