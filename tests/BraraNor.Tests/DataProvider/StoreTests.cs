using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using Xunit;
using static BraraNor.Tests.DataProvider.TestDatabase;

namespace BraraNor.Tests.DataProvider
{
    /// <summary>
    /// The store as a whole: what logout's purge leaves, and lookups by index.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void Purge_EmptiesEveryTable_ForProvidersOpenBeforeAndAfter()
        {
            Start();
            using (var openBefore = Get<ILabelProvider>())
            {
                openBefore.Save(new Label { Code = "Frm.OpenIssues", Value = "Issues" });
                using (var settingsDb = Get<IOpenIssueListSettingsProvider>())
                {
                    settingsDb.Save(new OpenIssueListSettings());
                }

                AppDB.Instance.Purge();

                Assert.Equal(0, openBefore.Count());
                Assert.Equal(1, openBefore.Save(new Label { Code = "Frm.OpenIssues", Value = "Issues" }));
            }

            using (var settingsDb = Get<IOpenIssueListSettingsProvider>())
            {
                Assert.Empty(settingsDb.SelectAll());
            }
        }

        [Fact]
        public void LabelLookup_PrefersTheTypesOwnLabelOnlyWhenATypeIsGiven()
        {
            Start();
            using (var labelDb = Get<ILabelProvider>())
            {
                labelDb.Save(new Label { Code = "Mobile.category", Value = "Hazard", InspectionTypeCode = "SITE" });
                labelDb.Save(new Label { Code = "Mobile.category", Value = "Category" });

                Assert.Equal("Category", labelDb.SelectLabelByCodeForInspectionTypeCode("Mobile.category").Value);
                Assert.Equal("Hazard", labelDb.SelectLabelByCodeForInspectionTypeCode("Mobile.category", "SITE").Value);
                Assert.Null(labelDb.SelectLabelByCodeForInspectionTypeCode("Mobile.category", "OTHER"));
                Assert.Null(labelDb.SelectLabelByCodeForInspectionTypeCode("Mobile.other"));
            }
        }
    }
}
