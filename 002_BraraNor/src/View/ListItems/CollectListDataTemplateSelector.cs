/*
 * Chooses a list row template from each item's ItemType string: existing collect items get
 * ExistingFormTemplate and the start-new-form entry gets NewFormTemplate.
 */
using BraraNor.ViewModel.ListItems.Abstraction;
using System;
using Xamarin.Forms;

namespace BraraNor.View.ListItems
{
    public class CollectListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NewFormTemplate { get; set; }

        public DataTemplate ExistingFormTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var listItem = item as IListViewItemViewModel;
            // Items that do not implement IListViewItemViewModel throw rather than fall back to a
            // template.
            if (listItem == null) { throw new NotImplementedException($"Argument '{nameof(item)}' must be of type {typeof(IListViewItemViewModel).ToString()}"); }

            switch(listItem.ItemType)
            {
                case "CollectItemType":
                    return ExistingFormTemplate;
                case "StartNewForm":
                    return NewFormTemplate;
                // Any other ItemType string, including one differing only in letter case, throws
                // NotSupportedException.
                default:
                    throw new NotSupportedException($"Data template selector doesn't support item type: {listItem.ItemType}");
            }
        }
    }
}
