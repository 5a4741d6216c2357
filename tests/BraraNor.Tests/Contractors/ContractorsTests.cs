/*
 * Tests the contractor picker in two ways. One test drives a full device session: it picks a
 * contact through a contractor's contact icon, then adds a contractor on the phone, syncs, and
 * checks that the local company is reconciled with the server's id. The other class builds the
 * picker's view models directly over companies, contacts and one project saved locally, and it
 * runs the main-thread work inline so that list filling finishes before each assertion. Those
 * tests cover search and association, multi and single selection, and observation counts per
 * contractor or contact.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Tests.Core;
using BraraNor.Tests.Web;
using BraraNor.Utility;
using BraraNor.ViewModel;
using Xamarin.Forms;
using Xunit;

namespace BraraNor.Tests.Contractors
{
    /// <summary>
    /// The checklist's contractor picker on the device: a contact picked through a contractor's
    /// contact icon sets that contractor; a contractor added on the phone is chosen, sent at the
    /// next sync, and marked reconciled with the server's id.
    /// </summary>
    public class ContractorsTests
    {
        [Fact]
        public async Task AddedContractor_IsPicked_AndTheSyncReconcilesIt()
        {
            using var server = new ZoneServer();
            using var device = server.StartLoggedIn();
            ZoneServer.StartInspection(device, "Riverside Clinic");
            var list = device.Run("tap Required");
            Assert.Contains("[ContractorSelectPage] (top)", list);
            Assert.Contains("- Apex Electrical", list);
            Assert.DoesNotContain("Summit Scaffolding", list);
            Assert.Contains("- Lopez, Maria", device.Run("tap img_contact.png @ Apex Electrical"));
            Assert.Contains("(Apex Electrical)", device.Run("tap Lopez, Maria"));

            device.Run("tap Apex Electrical");
            device.Run("tap Add Contractor");
            // Creating a contractor with an empty name is refused, and the form stays open for the
            // name to be entered.
            Assert.Contains("Name should not be empty", device.Run("tap Create"));
            device.Run("enter Name Harbor Cranes");
            Assert.Contains("- Harbor Cranes", device.Run("tap Create"));
            Assert.Contains("(Harbor Cranes)", device.Run("tap Harbor Cranes"));

            device.Run("menu");
            device.Run("tap SyncButton");
            ZoneServer.WaitWhileSyncing(device, device.Run("tap QuickSyncButton"));
            var added = (await server.State())["contractors"].Single(c => (string)c["name"] == "Harbor Cranes");
            using (var db = ServiceLocator.Current.Get<ICompanyProvider>(true))
            {
                var company = db.SelectAll().Single(c => c.Name == "Harbor Cranes");
                Assert.True(company.IsReconciled);
                // The server's id for the new contractor must be copied onto the phone's company
                // row, along with the reconciled flag.
                Assert.Equal((int)added["id"], company.ServerId);
            }
        }
    }

    /// <summary>
    /// The picker's rules, on data saved on the phone: project 1 observes Apex and Bedrock and Apex's
    /// Maria; Summit and Apex's Sam are on the phone only.
    /// </summary>
    public class ContractorPickerRulesTests : System.IDisposable
    {
        /// <summary>
        /// These hold the local ids returned by Save, which the project and the observations use as
        /// foreign keys.
        /// </summary>
        private readonly int apex, bedrock, maria;
        private readonly System.IDisposable mainThread;

        public ContractorPickerRulesTests()
        {
            TestApp.Start();
            // The picker fills its list on the main thread: here, at once; a device's own is put back after.
            mainThread = TestApp.RunMainThreadInline();
            // The contact-selection setting is turned on before any picker is built.
            ZoneSettings.Instance.LoadFromWebResponse(new[] { new ServiceModel.Setting { code = "allowSelectContact", value = "true" } }).Wait();
            using (var companies = ServiceLocator.Current.Get<ICompanyProvider>(true))
            using (var contacts = ServiceLocator.Current.Get<IContactProvider>(true))
            using (var projects = ServiceLocator.Current.Get<IProjectProvider>(true))
            {
                // Each Save returns the row's local id, and that id, not the first constructor
                // argument, is what the project and contacts refer to.
                apex = companies.Save(new Company(10, "Apex Electrical", true, null));
                bedrock = companies.Save(new Company(11, "Bedrock Concrete", true, null));
                companies.Save(new Company(12, "Summit Scaffolding", true, null));
                maria = contacts.Save(new Contact(201, apex, "Maria", "Lopez", true, null));
                contacts.Save(new Contact(202, apex, "Sam", "Carter", true, null));
                // The project lists only the first two companies and the first contact, so the
                // third company and the second contact are left outside it.
                projects.Save(new Project(1, "North", "Harbor View", new[] { apex, bedrock }, new[] { maria }, new int[0]));
            }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so inline main-thread running is set up and
        /// removed around every test.
        /// </summary>
        public void Dispose() => mainThread.Dispose();

        [Fact]
        public async Task Search_ShowsTheMatchesInAnyCase_OnlyTheProjectsUnlessAssociating()
        {
            var picker = await Open(null);
            Assert.Equal(new[] { "Apex Electrical", "Bedrock Concrete" }, Shown(picker));
            // Search ignores case, and clearing it brings back both project companies.
            picker.SearchText = "CONCRETE";
            Assert.Equal(new[] { "Bedrock Concrete" }, Shown(picker));
            picker.SearchText = "crane";
            Assert.True(picker.IsEmptyList);
            picker.SearchText = "";
            Assert.Equal(2, picker.FilteredItems.Count);

            // Association mode lists the companies that are not yet on the project, so only the
            // third one shows.
            picker.AssociateCommand.Execute(null);
            Assert.Equal(new[] { "Summit Scaffolding" }, Shown(picker));
            // Switching to a company's contacts takes its id as a string and is expected to list
            // only the project's contact, as "Last, First".
            await picker.SwitchToContact(apex.ToString());
            Assert.Equal(new[] { "Lopez, Maria" }, Shown(picker));
        }

        [Fact]
        public void MultiSelect_TextIdentifiers_MarkAndToggleOnlyTheirOwnRow_AClearedSearchShowsTheNoneRowAgain()
        {
            var items = new List<MultiSelectItem> { new MultiSelectItem("HOT_WORK", "Hot work"), new MultiSelectItem("CONFINED", "Confined space"), new MultiSelectItem("HEIGHT", "Work at height") };
            // The row preselected by identifier is expected to be marked when the items are shown,
            // and selecting another row adds to the selection rather than replacing it.
            var picker = new MultiItemSelectViewModel(null, new[] { new MultiSelectItem("CONFINED", "Confined space") }, "Permit type");
            picker.DisplaySelectableItems(items);
            Assert.Equal(new[] { "CONFINED" }, items.Where(i => i.IsSelected).Select(i => i.Identifier));

            picker.SelectedItem = items[2];
            Assert.Equal(new[] { "CONFINED", "HEIGHT" }, items.Where(i => i.IsSelected).Select(i => i.Identifier));

            // With the null option enabled, searching and then clearing the search has to put the
            // "<None>" row back at the top, ahead of the items in their given order.
            var optional = new SimpleItemSelectViewModel("Severity", null, "Severity", NullSelectEnabled: true);
            optional.DisplaySelectableItems(items);
            optional.SearchText = "work";
            optional.SearchText = "";
            Assert.Equal(new[] { "<None>", "Hot work", "Confined space", "Work at height" }, optional.FilteredItems.Select(i => i.DisplayValue));
        }

        [Fact]
        public async Task ObservationCounts_SumTheInspectionsObservations_PerContractorOrContact()
        {
            using (var db = ServiceLocator.Current.Get<IObservationProvider>(true))
            {
                // Inspection 7 has 2 + 1 = 3 on the first company and nothing on the second; the 5
                // recorded in inspection 8 is ignored.
                db.Save(new Observation { InspectionIdFK = 7, CompanyIdFK = apex, ContactIdFK = maria, Count = 2 });
                db.Save(new Observation { InspectionIdFK = 7, CompanyIdFK = apex, Count = 1 });
                db.Save(new Observation { InspectionIdFK = 8, CompanyIdFK = bedrock, Count = 5 });
            }
            // A picker opened without an inspection id offers no count mode.
            Assert.False((await Open(null)).CanSetObservationCountMode);

            var picker = await Open(7);
            Assert.True(picker.ShowObservationCounts);
            Assert.Equal(new[] { "3", "0" }, await Counts(picker));
            await picker.SwitchToContact(apex.ToString());
            Assert.Equal(new[] { "2" }, await Counts(picker));
            // Hiding the counts empties each row's detail text and saves the choice in the
            // settings service.
            picker.ShowObservationCounts = false;
            Assert.Equal(new string[] { null }, await Counts(picker));
            Assert.False(SettingsService.Instance.ShowContractorObservationCounts);
        }

        private static async Task<ContractorSelectViewModel> Open(int? inspectionId)
        {
            // Opens the picker in contractor-select mode with the given inspection id, or none,
            // and waits for its first list.
            var picker = new ContractorSelectViewModel(ContractorSelectMode.CONTRACTOR_SELECT, 1, 0, inspectionId, null, "Contractor", null);
            await picker.LoadItems();
            return picker;
        }

        private static string[] Shown(ContractorSelectViewModel picker) => picker.FilteredItems.Select(i => i.DisplayValue).ToArray();

        private static async Task<string[]> Counts(ContractorSelectViewModel picker)
        {
            // Counts load in the background, so this polls up to 50 times at 100 ms each, about
            // five seconds in all, before reading each row's detail text.
            for (int i = 0; i < 50 && picker.LoadingCounts; i++)
            {
                await Task.Delay(100);
            }
            return picker.FilteredItems.Select(i => i.DetailText).ToArray();
        }
    }
}
