/*
 * Runs the download and upload services against a ZoneServer started signed in, then checks both
 * the local database providers and the server's recorded state. The first test pulls zone
 * settings, checklists, contractors and projects and checks what each stored. The second builds an
 * inspection locally with one unsafe and one corrected observation, uploads and activates it, and
 * then pulls open issues back. The third shows that a rejected registration key raises the auth
 * exception. Providers come from ServiceLocator and are disposed by their using blocks.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Exceptions;
using BraraNor.Utility;
using Xunit;

namespace BraraNor.Tests.Web
{
    public class WebClientTests
    {
        /// <summary>
        /// Shorthand so that every service call passes a token that never cancels.
        /// </summary>
        private static readonly CancellationToken None = CancellationToken.None;

        [Fact]
        public async Task Each_download_stores_what_the_server_holds()
        {
            using (var server = await ZoneServer.StartSignedIn())
            {
                var download = DownloadService.Instance;
                // Both download tests run the same four pulls in this order, and the checks below
                // read what each pull stored.
                await download.PullZoneSettingsAsync(None);
                await download.ChecklistSync(None);
                await download.PullContractorsAsync(None);
                await download.PullMyProjectsAsync(None);

                Assert.True(ZoneSettings.Instance.IsJhaEnabled);
                using (var db = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                {
                    // The severity codes are sorted before comparing, so the order in which they
                    // were stored does not matter.
                    Assert.Equal(new[] { "HIGH", "LOW", "MEDIUM", "SEVERITY_LIFE_THREAT" }, db.SelectBy("SEVERITY").Select(v => v.Code).OrderBy(c => c));
                }
                using (var types = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                using (var categories = ServiceLocator.Current.Get<ICategoryProvider>(true))
                {
                    Assert.Equal("SAFETY", types.SelectById(1).code);
                    // Category 100 has subcategories 101 to 103, and 101 belongs to inspection
                    // type 1, the SAFETY type checked above.
                    Assert.Equal(new[] { 101, 102, 103 }, categories.SelectSubcategoryIds(100).OrderBy(i => i));
                    Assert.Equal(1, categories.SelectById(101).InspectionTypeIdFK);
                }
                using (var companies = ServiceLocator.Current.Get<ICompanyProvider>(true))
                using (var contacts = ServiceLocator.Current.Get<IContactProvider>(true))
                using (var projects = ServiceLocator.Current.Get<IProjectProvider>(true))
                using (var segments = ServiceLocator.Current.Get<ISegmentProvider>(true))
                {
                    var state = await server.State();
                    // The local company count must equal the server's contractor count, so a
                    // dropped or duplicated contractor fails the test.
                    Assert.Equal(state["contractors"].Count(), companies.Count());
                    // The contact is looked up by its server id, which is separate from the local
                    // Id that other rows reference.
                    var jordan = contacts.SelectByServerId(101);
                    Assert.Equal("Northwind Builders", companies.SelectById(jordan.CompanyIdFK).Name);

                    var project = projects.SelectById(500);
                    Assert.Equal("Harbor View Tower", project.title);
                    // inspectorContactFK holds local contact ids, so the contact's local Id is
                    // expected here, not 101.
                    Assert.Contains(jordan.Id, project.inspectorContactFK);
                    Assert.Equal(new[] { "Level 1", "Level 2", "Roof" }, segments.SelectByProjectId(500).Select(s => s.name).OrderBy(n => n));
                }
            }
        }

        [Fact]
        public async Task An_uploaded_unsafe_observation_is_kept_and_comes_back_as_an_open_issue_a_corrected_one_sends_no_missing_completed_date()
        {
            using (var server = await ZoneServer.StartSignedIn())
            {
                var download = DownloadService.Instance;
                await download.PullZoneSettingsAsync(None);
                await download.ChecklistSync(None);
                await download.PullContractorsAsync(None);
                await download.PullMyProjectsAsync(None);

                using (var inspectionDb = ServiceLocator.Current.Get<IInspectionProvider>(true))
                using (var observationDb = ServiceLocator.Current.Get<IObservationProvider>(true))
                using (var photoDb = ServiceLocator.Current.Get<IPhotoProvider>(true))
                using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
                using (var correctedDb = ServiceLocator.Current.Get<ICorrectedDetailsProvider>(true))
                using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
                using (var companyDb = ServiceLocator.Current.Get<ICompanyProvider>(true))
                using (var contactDb = ServiceLocator.Current.Get<IContactProvider>(true))
                using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
                using (var fieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
                using (var valueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
                {
                    var jordan = contactDb.SelectByServerId(101);
                    // Save returns the local id, and it is written back onto the object before any
                    // child row refers to it; the observations below follow the same pattern.
                    var inspection = new Inspection(500, 5001, DateTime.Now, jordan.Id, new int[0], false, new string[0], "Walkdown", "Site lead");
                    inspection.Id = inspectionDb.Save(inspection);
                    var observation = new Observation { InspectionIdFK = inspection.Id, CategoryIdFK = 112, CompanyIdFK = jordan.CompanyIdFK, Count = 1, Comments = "No harness" };
                    observation.Id = observationDb.Save(observation);
                    // The HIGH severity is looked up by code, dictionary and inspection type, so
                    // the unsafe details point at the local dictionary row.
                    var high = ddValueDb.SelectBy("HIGH", "SEVERITY", "SAFETY").Id;
                    // This unsafe observation has a due date two days ahead and a corrective
                    // action, and it has no corrected details.
                    unsafeDb.Save(new UnsafeDetails(observation.Id, new int[0], high, null, null, null, DateTime.Now.AddDays(2), "Tie off"));
                    var corrected = new Observation { InspectionIdFK = inspection.Id, CategoryIdFK = 113, CompanyIdFK = jordan.CompanyIdFK, Count = 1 };
                    corrected.Id = observationDb.Save(corrected);
                    // The id of the unsafe details is kept because the corrected details hang off
                    // it rather than off the observation.
                    var unsafeId = unsafeDb.Save(new UnsafeDetails(corrected.Id, new int[0], high, null, null, null, DateTime.Now, null));
                    // The completed-date string is cleared so that the upload has no completed
                    // date to send.
                    correctedDb.Save(new CorrectedDetails(unsafeId, DateTime.Now, null) { ActionCompletedDateTicksString = null });

                    // The inspection is uploaded first, and its returned server id is used later
                    // to find it in the server state. The observations then follow one at a time.
                    var serverId = await UploadService.Instance.UploadInspectionData(inspection, inspectionDb);
                    foreach (var sent in new[] { observation, corrected })
                    {
                        await UploadService.Instance.UploadObservationData(sent, inspectionDb, observationDb, photoDb, unsafeDb, correctedDb,
                            typeDb, categoryDb, companyDb, contactDb, ddValueDb, fieldDb, valueDb);
                    }
                    // Activation comes after every observation has been sent; the server then
                    // reports the inspection as active.
                    await UploadService.Instance.InspectionActivate(inspection);

                    var kept = (await server.State())["inspections"].Single(i => (int)i["id"] == serverId);
                    Assert.True((bool)kept["active"]);
                    // A successful upload marks the local inspection and observation rows as
                    // Reconciled.
                    Assert.True(inspectionDb.SelectById(inspection.Id).Reconciled);
                    Assert.True(observationDb.SelectById(observation.Id).Reconciled);
                    // No completed date was sent, so the server's own time is kept, not 0001-01-01.
                    Assert.NotEqual(1, ((DateTime)(await server.State())["observations"].Single(o => o["actionCompleteDate"] != null)["actionCompleteDate"]).Year);
                }

                // Only the uncorrected unsafe observation comes back as an open issue; Single
                // below fails if the corrected one appears too.
                await download.GetOpenIssuesAsync(None);

                using (var issueDb = ServiceLocator.Current.Get<IIssueProvider>(true))
                {
                    var issue = issueDb.SelectAll().Single();
                    // The issue carries the subcategory label for category 112 and the severity
                    // code resolved from the dictionary.
                    Assert.Equal("Harness and lanyard", issue.SubCategoryLabel);
                    Assert.Equal("HIGH", issue.SeverityCode);
                    Assert.Equal("No harness", issue.Comments);
                }
            }
        }

        [Fact]
        public async Task A_bad_token_gives_WebServiceAuthException()
        {
            using (await ZoneServer.StartSignedIn())
            {
                // The stored registration key is overwritten with a value the server rejects, so
                // the next request fails authentication.
                LoginService.Instance.CurrentAccount.RegistrationKey = "not-a-token";

                // The rejection surfaces from the project pull as WebServiceAuthException rather
                // than as a sync error.
                await Assert.ThrowsAsync<WebServiceAuthException>(() => DownloadService.Instance.PullMyProjectsAsync(None));
            }
        }
    }
}
