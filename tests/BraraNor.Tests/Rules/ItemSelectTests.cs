using System.Collections.Generic;
using System.Linq;
using BraraNor.Tests.Core;
using BraraNor.ViewModel;
using Xunit;

namespace BraraNor.Tests.Rules
{
    /// <summary>
    /// The item pickers' selection and search rules.
    /// </summary>
    public class ItemSelectTests
    {
        [Fact]
        public void MultiSelect_TextIdentifiers_MarkAndToggleOnlyTheirOwnRow_AClearedSearchShowsTheNoneRowAgain()
        {
            TestApp.Start();
            var items = new List<MultiSelectItem> { new MultiSelectItem("HOT_WORK", "Hot work"), new MultiSelectItem("CONFINED", "Confined space"), new MultiSelectItem("HEIGHT", "Work at height") };
            var picker = new MultiItemSelectViewModel(null, new[] { new MultiSelectItem("CONFINED", "Confined space") }, "Permit type");
            picker.DisplaySelectableItems(items);
            Assert.Equal(new[] { "CONFINED" }, items.Where(i => i.IsSelected).Select(i => i.Identifier));

            picker.SelectedItem = items[2];
            Assert.Equal(new[] { "CONFINED", "HEIGHT" }, items.Where(i => i.IsSelected).Select(i => i.Identifier));

            var optional = new SimpleItemSelectViewModel("Severity", null, "Severity", NullSelectEnabled: true);
            optional.DisplaySelectableItems(items);
            optional.SearchText = "work";
            optional.SearchText = "";
            Assert.Equal(new[] { "<None>", "Hot work", "Confined space", "Work at height" }, optional.FilteredItems.Select(i => i.DisplayValue));
        }
    }
}
