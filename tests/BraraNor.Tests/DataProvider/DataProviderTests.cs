/*
 * Exercises the local database providers directly: keys and upserts surviving a restart, id
 * lookups and last-used ordering of categories, the inspection-type fallback of data dictionary
 * values, and observation counts. Start and Get come from TestDatabase. Each test begins on a
 * fresh folder and opens its providers in using blocks, so each is disposed after use. Ids in the
 * assertions are local keys, which start at 1 in each new database and count up in save order.
 */
using System;
using System.Linq;
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using Xunit;
using static BraraNor.Tests.DataProvider.TestDatabase;

namespace BraraNor.Tests.DataProvider
{
    /// <summary>
    /// The local database as the providers use it, each test on a fresh private folder.
    /// </summary>
    public class DataProviderTests
    {
        [Fact]
        public void CompanySave_GeneratesKeys_UpsertsAndIsReadBackFromTheFilesAfterARestart()
        {
            // Keeps the first folder so its files can be copied after the restart.
            var database = Start();
            var company = new Company(12, "Acme", true, null);
            // Save fills company.Id with the local key, which the contacts below refer to.
            company.Save();
            using (var contactDb = Get<IContactProvider>())
            {
                contactDb.Save(new Contact(77, company.Id, "Ann", "Lee", true, null));
                // A contact with no server id, known only by its unreconciled UUID.
                contactDb.Save(new Contact(null, company.Id, "Bob", "Ray", false, "uuid-1"));
            }

            company.Name = "Acme Ltd";
            // A second Save of the same object updates its row rather than adding one, which the
            // count of 1 below checks.
            company.Save();

            // A new private folder holding a copy of the files: nothing is read from memory.
            var restarted = Start();
            // Because the files are copied into the new folder, every assertion below reads from
            // the files.
            CopyFolder(database, restarted);
            using (var companyDb = Get<ICompanyProvider>())
            using (var contactDb = Get<IContactProvider>())
            {
                Assert.Equal(1, companyDb.Count());
                var stored = companyDb.SelectById(company.Id);
                Assert.Equal("Acme Ltd", stored.Name);
                // Maps server id 12 back to the company's local key.
                Assert.Equal(company.Id, companyDb.SelectServerIdToLocalIdMappings()[12]);
                // The company's contact keys list both saved contacts, with local ids 1 and 2.
                Assert.Equal(new[] { 1, 2 }, stored.ContactFK);
                Assert.Equal("Ann Lee", contactDb.SelectByServerId(77).FullName);
                // The second contact's missing server id is not stored as 0, so looking up 0 finds
                // nothing.
                Assert.Null(contactDb.SelectByServerId(0));
                Assert.Equal("Bob", contactDb.SelectByUnreconciledUUID("uuid-1").FirstName);
                // Keys continue from the copied files, so the next contact gets 3.
                Assert.Equal(3, contactDb.Save(new Contact(null, company.Id, "Cy", "Ng", false, "uuid-2")));
            }
        }

        [Fact]
        public void SelectById_GivesTheRowsInTheOrderAskedAndSkipsMissingOnes()
        {
            Start();
            using (var categoryDb = (CategoryProvider)Get<ICategoryProvider>())
            {
                foreach (var id in new[] { 10, 20, 30 })
                {
                    categoryDb.Save(new Category { Id = id, InspectionTypeIdFK = 1, Label = "C" + id });
                }

                // Asked for 30, 99 and 10, the result skips the missing 99 and keeps 30 ahead of
                // 10. It follows the order of the request, not the stored order.
                Assert.Equal(new[] { 30, 10 }, categoryDb.SelectById(new[] { 30, 99, 10 }).Select(c => c.Id));
                // A single missing id gives null.
                Assert.Null(categoryDb.SelectById(99));

                categoryDb.Save(new Category { Id = 21, ParentId = 20, InspectionTypeIdFK = 1, Label = "Sub" });
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(10);
                // The pause keeps the two last-used times apart, so their order is certain.
                System.Threading.Thread.Sleep(20);
                categoryDb.UpdateLastUsedDateForSubcategoryAndParents(21);

                // Using subcategory 21 marks its parent 20, which is now the newest and comes
                // before 10. Category 30 was never used and is left out.
                Assert.Equal(new[] { 20, 10 }, categoryDb.SelectRecentParentCategories().Select(c => c.Id));
                // Only parent categories are listed, by id; 21 has a parent and is not among them.
                Assert.Equal(new[] { 10, 20, 30 }, categoryDb.SelectParentCategories().Select(c => c.Id));
                Assert.True(categoryDb.AnyParentCategoriesExistForInspectionType(1));
                Assert.False(categoryDb.AnyParentCategoriesExistForInspectionType(2));
            }
        }

        [Fact]
        public void DataDictionarySelectBy_WalksUpTheInspectionTypesThenFallsBackToUntypedValues_ACorrectionReadsItsCurrentValues()
        {
            Start();
            using (var typeDb = Get<IInspectionTypeProvider>())
            using (var valueDb = Get<IDataDictionaryValueProvider>())
            {
                typeDb.Save(new InspectionType(1, "SITE", 1, "Site"));
                // SITE_ROOF names SITE as its parent through the last argument.
                typeDb.Save(new InspectionType(2, "SITE_ROOF", 1, "Roof", 1));
                typeDb.Save(new InspectionType(3, "OTHER", 2, "Other"));
                // Values get ids 1, 2 and 3 in save order: the SITE-specific HIGH, the untyped
                // HIGH and the untyped LOW.
                valueDb.Save(new DataDictionaryValue("HIGH", 1, "High (site)", "SEVERITY", "SITE"));
                valueDb.Save(new DataDictionaryValue("HIGH", 1, "High", "SEVERITY", null));
                valueDb.Save(new DataDictionaryValue("LOW", 2, "Low", "SEVERITY", null));

                // The code lookup ignores case.
                Assert.Equal(2, typeDb.SelectByCode("site_roof").Id);
                // SITE_ROOF has no values of its own, so the walk goes up to SITE and stops there
                // without adding the untyped values.
                Assert.Equal(new[] { "High (site)" }, valueDb.SelectBy("SEVERITY", "SITE_ROOF").Select(v => v.Label));
                // OTHER has neither values of its own nor a parent with any, so the untyped values
                // are used.
                Assert.Equal(new[] { "High", "Low" }, valueDb.SelectBy("SEVERITY", "OTHER").Select(v => v.Label));
                // With fallback turned off, the untyped values are not used and the result is
                // empty.
                Assert.Empty(valueDb.SelectBy("SEVERITY", "OTHER", false));

                Assert.Equal("High (site)", valueDb.SelectBy("HIGH", "SEVERITY", "site_roof").Label);
                Assert.Equal("High", valueDb.SelectBy("HIGH", "SEVERITY", "OTHER").Label);
                Assert.Null(valueDb.SelectBy("HIGH", "SEVERITY", "OTHER", false));
                // An exact match: code LOW with no inspection type is id 3, and LOW with SITE does
                // not exist.
                Assert.Equal(3, valueDb.SelectExactMatchId("LOW", "SEVERITY", null));
                Assert.Null(valueDb.SelectExactMatchId("LOW", "SEVERITY", "SITE"));

                // A correction's action taken and corrected by follow their ids once read.
                var corrected = new CorrectedDetails { actionTaken_DataDictionaryValueIdFK = 1, correctedBy_DataDictionaryValueIdFK = 1 };
                Assert.Equal(("High (site)", "High (site)"), (corrected.ActionTaken.Label, corrected.CorrectedBy.Label));
                corrected.actionTaken_DataDictionaryValueIdFK = 3;
                corrected.correctedBy_DataDictionaryValueIdFK = 3;
                // After the ids change, the labels follow, so the values are looked up from the
                // ids on each read rather than kept.
                Assert.Equal(("Low", "Low"), (corrected.ActionTaken.Label, corrected.CorrectedBy.Label));
            }
        }

        [Fact]
        public void ObservationCounts_SumCountsBySafetyCategoryInspectionAndContractor()
        {
            Start();
            using (var categoryDb = (CategoryProvider)Get<ICategoryProvider>())
            using (var observationDb = (ObservationProvider)Get<IObservationProvider>())
            using (var unsafeDb = Get<IUnsafeDetailsProvider>())
            {
                // Category 10 is the parent, and 11 and 12 are its subcategories.
                categoryDb.Save(new Category { Id = 10, InspectionTypeIdFK = 1, Label = "Falls" });
                categoryDb.Save(new Category { Id = 11, ParentId = 10, Label = "Edges" });
                categoryDb.Save(new Category { Id = 12, ParentId = 10, Label = "Ladders" });
                observationDb.Save(new Observation { CategoryIdFK = 11, InspectionIdFK = 1, CompanyIdFK = 5, Count = 2 });
                var unsafeObservation = new Observation { CategoryIdFK = 11, InspectionIdFK = 1, CompanyIdFK = 6, Count = 1 };
                observationDb.Save(unsafeObservation);
                // The observation must be saved first so it has an Id for the unsafe details.
                // Saving it again stores the link that makes it unsafe.
                unsafeObservation.UnsafeDetailsIdFK = unsafeDb.Save(new UnsafeDetails { observationIdFK = unsafeObservation.Id });
                observationDb.Save(unsafeObservation);
                observationDb.Save(new Observation { CategoryIdFK = 12, InspectionIdFK = 1, CompanyIdFK = 5, Count = 3 });
                observationDb.Save(new Observation { CategoryIdFK = 11, InspectionIdFK = 2, CompanyIdFK = 5, Count = 4 });

                // The safe rows of inspection 1 under parent 10 are 2 (category 11) plus 3
                // (category 12), which makes 5. The unsafe row and inspection 2 are left out.
                Assert.Equal(5, categoryDb.SelectSafeObservationCount(observationDb, categoryDb, unsafeDb, 10, 1, null, null));
                Assert.Equal(1, categoryDb.SelectUnsafeObservationCount(observationDb, categoryDb, unsafeDb, 10, 1, null, null));
                // Narrowing to company 5 leaves no unsafe row, since the only unsafe one belongs
                // to company 6.
                Assert.Equal(0, categoryDb.SelectUnsafeObservationCount(observationDb, categoryDb, unsafeDb, 10, 1, 5, null));
                // With no inspection filter, inspection 2's count of 4 is added: 2 + 3 + 4 = 9.
                Assert.Equal(9, categoryDb.SelectSafeObservationCount(observationDb, categoryDb, unsafeDb, 10, null, null, null));

                var bySubcategory = observationDb.SelectObservationCountsForSubcategoriesByParentId(1, 1, 10, null, null)
                    .OrderBy(c => c.CategoryId).ThenBy(c => c.IsSafe).Select(c => (c.CategoryId, c.IsSafe, c.Count));
                // Counts come per subcategory and safety; they are sorted here because their order
                // is not asserted.
                Assert.Equal(new[] { (11, false, 1), (11, true, 2), (12, true, 3) }, bySubcategory);
                // Filtered to company 5, subcategory 11 keeps only its safe count of 2.
                Assert.Equal(new[] { (11, true, 2), (12, true, 3) },
                    observationDb.SelectCountBy(new[] { 11, 12 }, 1, null, 5).OrderBy(c => c.CategoryId).Select(c => (c.CategoryId, c.IsSafe, c.Count)));
                // The three observations of inspection 1 are given with the unsafe one second, as
                // it was saved.
                Assert.Equal(new[] { true, false, true }, observationDb.SelectInspectionObservationCounts(1).Select(c => c.Safe));
            }
        }
    }
}
