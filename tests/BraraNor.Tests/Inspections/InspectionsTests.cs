/*
 * Checks new inspections in two ways. One runs the simulated device against a zone server: it
 * covers the required project, starting the checklist, the list row, reopening, deleting from the
 * row's menu, and a QR launch link that opens a group's details. The other runs the details view
 * model in process with settings loaded through Details, so the fields that Validate demands
 * follow from the settings given. Dispose clears those settings afterwards.
 */
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.ServiceModel;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using BraraNor.ViewModel;
using Xunit;

namespace BraraNor.Tests.Inspections
{
    public class InspectionsTests : System.IDisposable
    {
        /// <summary>
        /// No zone settings cached, for the tests after.
        /// </summary>
        public void Dispose()
        {
            ZoneSettings.Instance.ClearCache();
        }

        [Fact]
        public void NewInspection_NeedsAProject_StartsItsChecklist_IsListedAndContinued_DeletedByItsRowMenu_AndAQrLinkStartsOneForItsGroup()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            device.Run("menu");
            device.Run("tap Inspections");
            device.Run("tap NewInspection");

            // Starting with no project raises the required-fields alert. It is answered before the
            // project is picked.
            Assert.Contains("alert \"Required Fields\": Please complete all required fields.\nProject*", device.Run("tap StartInspectionButton").Replace("\r", ""));
            device.Run("answer Okay");
            device.Run("tap Required");
            device.Run("tap Harbor View Tower");
            device.Run("tap Optional");
            Assert.Contains("(Level 2)", device.Run("tap Level 2"));
            Assert.Contains("[CheckListPage] (top)", device.Run("tap StartInspectionButton"));
            device.Run("menu");
            var screen = device.Run("tap Inspections");
            // The row shows the project, a date and time, the inspector and two figures, both 0
            // for a fresh inspection.
            Assert.Matches(@"- Harbor View Tower \| [0-9/]+ [0-9:]+ \| Jordan Smith \| 0 \| 0", screen);
            Assert.Contains("[CheckListPage] (top)", device.Run("tap Harbor View Tower"));
            device.Run("menu");
            device.Run("tap Inspections");

            // Delete is reached through the row's long-press menu and needs a Yes before the list
            // is emptied.
            device.Run("longpress Harbor View Tower");
            device.Run("tap Delete");
            Assert.Contains("Label: No Inspections", device.Run("answer Yes"));

            // The link's query names group 1436, and the app opens that group's details page
            // directly.
            Assert.Contains("=== page: Working at height [InspectionDetailsPage] (top)", device.Run("open com.ralrinex.garnotec://qrLaunch/inspection?groupId=1436"));
        }

        [Theory]
        [InlineData(true, "Please complete all required fields.\nProject*\nSegment*\nInspector*\nInspection Comments*")]
        [InlineData(false, "Please complete all required fields.\nProject*\nInspector*")]
        public async Task Validate_ListsTheRequiredFieldsLeftEmpty_AsTheZoneRequiresThem(bool required, string expected)
        {
            var details = await Details(required);

            // Validate returns one heading followed by each missing label on its own line.
            // Carriage returns are dropped before the comparison.
            Assert.Equal(expected, details.Validate().Replace("\r", ""));
        }

        [Theory]
        [InlineData("45.5", "-73.2", null)]
        [InlineData("95", "", "Latitude must be between -90 and 90.")]
        [InlineData("north", "", "Enter a number.")]
        public async Task Validate_TakesOnlyCoordinatesInRange(string latitude, string longitude, string expected)
        {
            // Project and inspector are filled so that only the coordinates can fail. A null
            // result means Validate found nothing to report. A latitude of 95 is out of range, and
            // a word is not a number at all.
            var details = await Details(false);
            details.Project.Value = "Harbor View Tower";
            details.Inspector.Value = "Jordan Smith";
            details.Latitude.Value = latitude;
            details.Longitude.Value = longitude;

            Assert.Equal(expected, details.Validate());
        }

        /// <summary>
        /// A new inspection's details, nobody logged in, with segments, comments and the location
        /// required by the zone or not.
        /// </summary>
        private static async Task<InspectionDetailsViewModel> Details(bool required)
        {
            TestApp.Start();
            // One flag drives both the segment and the comment setting, so each theory case turns
            // both requirements on or off together.
            var value = required.ToString();
            await ZoneSettings.Instance.LoadFromWebResponse(new[]
            {
                new Setting { code = "Enable.ProjectSegment", value = "True" },
                new Setting { code = "isProjectSegmentRequired", value = value },
                new Setting { code = "IsCommentRequiredForInspection", value = value },
                new Setting { code = "Enable.GeoLocation", value = "True" },
            });
            return new InspectionDetailsViewModel(null);
        }
    }
}
