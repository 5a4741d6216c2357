/*
 * Follows an unsafe observation on the simulated device, from the checklist of a started
 * inspection to the server. Corrected-by, a comment, a severity confirmed in an alert, two
 * antecedents and a due date are entered. The save then shows on the checklist and in the
 * category's list, and a sync sends it. The server's recorded observation is read to check the
 * codes and name sent.
 */
using System.Linq;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Observations
{
    public class ObservationTests
    {
        [Fact]
        public async Task UnsafeOnTheChecklist_RecordsSeverityAntecedentsDueDateAndComment_ListedAndSentByTheSync()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            ZoneServer.StartInspection(device, "Harbor View Tower");
            device.Run("tap Required");
            device.Run("tap Apex Electrical");
            device.Run("tap ParentCategoryFrame @ Personal protective equipment");
            Assert.Contains("=== modal: Hard hats [ObservationDetailsPage] (top)", device.Run("tap UnSafeButton @ Hard hats"));

            device.Run("tap Optional");
            device.Run("tap Lopez, Maria");
            device.Run("tap (Required)");
            device.Run("enter TextField Chin strap missing on two hard hats");
            device.Run("tap CommentSaveButton");
            // The comment is set but the severity is not, so Save lists only Severity as missing.
            Assert.Contains("alert \"Required Fields\": Please complete all required fields.\nSeverity*", device.Run("tap Save").Replace("\r", ""));
            device.Run("answer Okay");
            device.Run("tap Required");
            // Choosing this severity opens a confirming alert named after it, which is answered
            // Yes.
            Assert.Contains("alert \"Life threatening\"", device.Run("tap Life threatening"));
            device.Run("answer Yes");
            device.Run("tap Optional");
            device.Run("tap Rushing");
            device.Run("tap Lack of training");
            device.Run("tap PopupSaveButton");
            // Tapping No Date turns the date on so that the picker can be set.
            device.Run("tap No Date");
            device.Run("pick DatePickerControl 2027-01-15");
            // The checklist row now counts one unsafe observation and no safe ones for Hard hats.
            Assert.Contains("- Hard hats | [0] #SafeButton | [1] #UnSafeButton", device.Run("tap Save"));

            // The antecedents are listed sorted by label, not in the order they were tapped.
            Assert.Contains("- 1 | Apex Electrical | Severity | Life threatening | Antecedent | Lack of training, Rushing | Chin strap missing on two hard hats",
                device.Run("tap Hard hats"));

            device.Run("menu");
            device.Run("tap SyncButton");
            var screen = device.Run("tap ContinueSyncButton");
            for (int i = 0; i < 30 && (screen.Contains("[SyncPage]") || screen.Contains("[LoginPage] (top)")); i++)
            {
                screen = device.Run("wait 1");
            }
            var sent = (await server.State())["observations"].Single();
            // The sent codes come from the chosen values, with the antecedents joined by a comma
            // in that same order. The corrected-by contact's name is sent first name first.
            Assert.Equal(("SEVERITY_LIFE_THREAT", "NO_TRAINING,RUSHING", "Maria Lopez"),
                ((string)sent["severityCode"], (string)sent["antecedentCode"], (string)sent["contactName"]));
            // Only the day of the due date is compared, so its time part does not matter.
            Assert.Equal("2027-01-15", ((System.DateTime)sent["dueDate"]).ToString("yyyy-MM-dd"));
        }
    }
}
