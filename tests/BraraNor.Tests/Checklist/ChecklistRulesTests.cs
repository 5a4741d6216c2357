/*
 * Checks the checklist's totals and category search against data written straight into the local
 * providers, with no server involved. Seed starts the test app and saves two inspection types,
 * their categories and subcategories, one QR category group and a set of observations. One of
 * those observations has an UnsafeDetails row, and that row is what makes it count as unsafe. One
 * test refreshes checklist groups under different filters and checks the totals string and each
 * item's counts. The other marks categories as recently used, then checks the recent list and the
 * three groups of search results.
 */
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Tests.Core;
using BraraNor.ViewModel;
using Xunit;

namespace BraraNor.Tests.Checklist
{
    public class ChecklistRulesTests
    {
        /// <summary>
        /// Inspection 1 of type 1: "Fall protection" (10) with "Guardrails" (11) and "Ladders"
        /// (12), "Housekeeping" (20) with "Slip and fall hazards" (21); type 2 has "Falling
        /// objects" (30) with "Rainfall runoff" (31). Observations: 3 + 2 safe on 11 by contractors
        /// 5 and 6, 1 unsafe on 12 by 5, 4 safe on 21 by 5, and 7 safe on 11 in inspection 2.
        /// </summary>
        private static void Seed()
        {
            // Every provider is taken with true and disposed at the end of the using block.
            TestApp.Start();
            var sl = ServiceLocator.Current;
            using (var inspectionDb = sl.Get<IInspectionProvider>(true))
            using (var typeDb = sl.Get<IInspectionTypeProvider>(true))
            using (var categoryDb = sl.Get<ICategoryProvider>(true))
            using (var groupDb = sl.Get<ICategoryGroupProvider>(true))
            using (var observationDb = sl.Get<IObservationProvider>(true))
            using (var unsafeDb = sl.Get<IUnsafeDetailsProvider>(true))
            {
                inspectionDb.Save(new Inspection { ProjectIdFK = 1 });
                typeDb.Save(new InspectionType(1, "SAFETY", 1, "Safety"));
                typeDb.Save(new InspectionType(2, "ENV", 2, "Environment"));
                foreach (var (id, parent, type, label) in new[] { (10, 0, 1, "Fall protection"), (11, 10, 1, "Guardrails"), (12, 10, 1, "Ladders"),
                    (20, 0, 1, "Housekeeping"), (21, 20, 1, "Slip and fall hazards"), (30, 0, 2, "Falling objects"), (31, 30, 2, "Rainfall runoff") })
                {
                    categoryDb.Save(new Category { Id = id, parentIdValue = parent, InspectionTypeIdFK = type, Label = label });
                }
                // The QR group gathers subcategories 11 and 21, which sit under different parents,
                // so its totals can't be derived from a parent id.
                groupDb.Save(new CategoryGroup { Id = 1436, GroupName = "Working at height", CategoryIds = new[] { 11, 21 } });
                // Each tuple is (category, company, count, inspection); the last one falls in
                // inspection 2, so it is kept out of every total for inspection 1.
                foreach (var (category, company, count, inspection) in new[] { (11, 5, 3, 1), (11, 6, 2, 1), (21, 5, 4, 1), (11, 5, 7, 2) })
                {
                    observationDb.Save(new Observation { CategoryIdFK = category, CompanyIdFK = company, Count = count, InspectionIdFK = inspection });
                }
                var unsafeObservation = new Observation { CategoryIdFK = 12, CompanyIdFK = 5, Count = 1, InspectionIdFK = 1 };
                // Save returns the new row's id, and the UnsafeDetails row needs that id as its
                // foreign key.
                unsafeObservation.Id = observationDb.Save(unsafeObservation);
                unsafeDb.Save(new UnsafeDetails { observationIdFK = unsafeObservation.Id });
            }
        }

        [Fact]
        public async Task RefreshTotals_SumsTheGroupsObservations_ForTheChosenContractor_ByParentOrByQrGroup()
        {
            Seed();
            // The checklist view model for inspection 1 is initialized before any group is
            // refreshed.
            await new CheckListViewModel(1).InitializeAsync(null);
            var fall = new CheckListGroup(10, true) { new CheckListItemViewModel(11, 10, "Guardrails"), new CheckListItemViewModel(12, 10, "Ladders") };
            var housekeeping = new CheckListGroup(20, true);
            var qr = new CheckListGroup(1436, true) { new CheckListItemViewModel(11, 10, "Guardrails"), new CheckListItemViewModel(21, 20, "Slip and fall hazards") };

            // With no filters, Guardrails gets 3 + 2 = 5 safe and Ladders gets 1 unsafe, which
            // gives "(5,1)"; the 7 recorded in inspection 2 is not counted.
            fall.RefreshTotals(ChecklistMode.Observation, null, null);
            Assert.Equal("(5,1)", fall.TotalSafeAndUnsafeCount);
            Assert.Equal(new[] { (5, 0, true), (0, 1, true) }, fall.Select(i => (i.SafeCount, i.UnSafeCount, i.EditVisible)));

            // Filtering to contractor 6 leaves the 2 on Guardrails; Ladders has no counts left and
            // its edit button is expected to hide.
            fall.RefreshTotals(ChecklistMode.Observation, null, 6);
            Assert.Equal("(2,0)", fall.TotalSafeAndUnsafeCount);
            Assert.Equal(new[] { (2, 0, true), (0, 0, false) }, fall.Select(i => (i.SafeCount, i.UnSafeCount, i.EditVisible)));

            // With 9 as the second argument, the expected total is an empty string rather than
            // "(0,0)".
            fall.RefreshTotals(ChecklistMode.Observation, 9, null);
            Assert.Equal("", fall.TotalSafeAndUnsafeCount);

            housekeeping.RefreshTotals(ChecklistMode.Observation, null, null);
            Assert.Equal("(4,0)", housekeeping.TotalSafeAndUnsafeCount);

            // In QR mode the group sums its listed subcategories for contractor 5, so 3 on
            // Guardrails plus 4 on Slip and fall hazards gives "(7,0)".
            qr.RefreshTotals(ChecklistMode.QrCode, null, 5);
            Assert.Equal("(7,0)", qr.TotalSafeAndUnsafeCount);
            Assert.Equal(new[] { 3, 4 }, qr.Select(i => i.SafeCount));
        }

        /// <summary>
        /// The counts are those of the searching inspection (2), whichever the inspection type.
        /// </summary>
        [Fact]
        public async Task CategorySearch_ListsRecentFirst_ThenWordStartMatches_InCurrentType_OtherTypes_AndSubcategories()
        {
            Seed();
            using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
            {
                // Marking 31 and then 11, with a short delay between them, gives the two
                // categories different last-used times; the recent list is expected to show their
                // parents with the newest first.
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(31);
                await Task.Delay(20);
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(11);
            }
            // The search fills its recent list on the main thread: here, at once; a device's own is put back after.
            using (TestApp.RunMainThreadInline())
            {
                var search = new CategorySearchViewModel(2, 1, null);
                await search.Load();
                // Fall protection shows 7 because only inspection 2's observation on Guardrails
                // counts here.
                Assert.Equal(new[] { ("Fall protection", 7, 0), ("Falling objects", 0, 0) },
                    search.RecentCategories.Select(c => (c.Title, c.SafeCount, c.UnsafeCount)));

                // "fall" matches at the start of a word, so "Slip and fall hazards" is found while
                // "Rainfall runoff" and "Guardrails" are not.
                search.SearchText = "fall";
                await search.UpdateSearchResults();

                Assert.False(search.RecentCategoriesVisible);
                Assert.Equal(new[] { "In current Inspection Type", "In other Inspection Types", "Subcategory matches" }, search.GroupedResults.Select(g => g.Name));
                Assert.Equal(new[] { "Fall protection" }, search.GroupedResults[0].Select(c => c.Title));
                Assert.Equal(new[] { ("Falling objects", "Environment") }, search.GroupedResults[1].Select(c => (c.Title, c.Subtitle)));
                // A subcategory match gets its parent and type as subtitle, and its count is 0
                // because its 4 observations belong to inspection 1.
                Assert.Equal(new[] { ("Slip and fall hazards", "Housekeeping, Safety", 0) }, search.GroupedResults[2].Select(c => (c.Title, c.Subtitle, c.SafeCount)));
            }
        }
    }
}
