/*
 * Backs a popup list picker. LoadItems fetches the items for an item type through
 * SimpleItemSelectFactory. The picker keeps the full list beside a search-filtered copy that the
 * view binds to, marks the entry matching ItemSelectedId as selected, and on close passes the
 * selection to a callback before popping the popup. The constructors only store parameters, so
 * LoadItems has to run before anything is listed. When NullSelectEnabled is set, a synthetic row
 * with identifier "-1" and text <None> is added to the front of the displayed list only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Utility;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SimpleItemSelectViewModel : BaseViewModel
    {
        protected readonly IServiceLocator serviceLocator;

        /// <summary>
        /// Hands all state to the other constructor, which takes ServiceLocator.Current. It then
        /// replaces that locator with the one passed in.
        /// </summary>
        public SimpleItemSelectViewModel(IServiceLocator serviceLocator, string itemType, string itemSelectedId,
            string title, string parentItemId = null, bool nullSelectEnabled = false, Action<MultiSelectItem> action = null,
            string secondaryItemId = null, PopupSizeMode sizeMode = PopupSizeMode.Full) :
            this(itemType, itemSelectedId, title, parentItemId, nullSelectEnabled, action, secondaryItemId, sizeMode)
        {
            this.serviceLocator = serviceLocator;
        }

        public SimpleItemSelectViewModel(string ItemType, string ItemSelectedId, string Title,
            string ParentItemId = null, bool NullSelectEnabled = false, Action<MultiSelectItem> action = null,
            string SecondaryItemId =null, PopupSizeMode sizeMode = PopupSizeMode.Full)
        {
            serviceLocator = ServiceLocator.Current;
            this.Title = Title;
            ModelItems.Clear();
            UnfilteredItems.Clear();
            FilteredItems.Clear();
            this.ItemSelectedId = ItemSelectedId;
            this.ItemType = ItemType;
            this.ParentItemId = ParentItemId;
            this.SecondaryItemId = SecondaryItemId;
            this.NullSelectEnabled = NullSelectEnabled;
            this.action = action;
            SizeMode = sizeMode;
        }

        public PopupSizeMode SizeMode { get; set; }

        public string DescriptionText { get; set; }

        public string ItemType { get; set; }

        public string ParentItemId { get; set; }

        public string SecondaryItemId { get; set; }

        public bool NullSelectEnabled { get; set; }
        private bool _NullSelectEnabled { get; set; }

        /// <summary>
        /// These getters create an empty list on first read, so they return null only after a
        /// setter has been given null.
        /// </summary>
        public List<MultiSelectItem> ModelItems {
            get { return modelItems ?? (modelItems = new List<MultiSelectItem>()); }
            set => modelItems = value;
        }

        public List<MultiSelectItem> UnfilteredItems {
            get { return unfilteredItems ?? (unfilteredItems = new List<MultiSelectItem>()); }
            set => unfilteredItems = value;
        }

        private List<MultiSelectItem> modelItems;
        private List<MultiSelectItem> unfilteredItems;

        public ObservableCollection<MultiSelectItem> FilteredItems {
            get { return filteredItems ?? (filteredItems = new ObservableCollection<MultiSelectItem>()); }
            set {
                filteredItems = value;
                NotifyPropertyChanged(nameof(FilteredItems));
            }
        }

        public virtual MultiSelectItem SelectedItem { get; set; }

        public string ItemSelectedId { get; set; }
        private ObservableCollection<MultiSelectItem> filteredItems;

        public string SearchText {
            get => searchText; set {
                if (searchText != value) {
                    searchText = value;
                    if (searchText == null || searchText.Length == 0) {
                        // Clearing the search rebuilds from UnfilteredItems, which never holds the
                        // "<None>" row, so a list that offers it is displayed again to bring it back.
                        if (NullSelectEnabled)
                            DisplaySelectableItems(UnfilteredItems);
                        else
                            FilteredItems = new ObservableCollection<MultiSelectItem>(UnfilteredItems);
                    }
                    else {
                        // Matches the search text as a case-insensitive substring of DisplayValue
                        // and drops any "-1" row. For example, "maj" over [Major, Minor] leaves
                        // only Major, and <None> is never shown while a search is active.
                        FilteredItems =
                            new ObservableCollection<MultiSelectItem>(UnfilteredItems.Where(i => (i.DisplayValue.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0) && (i.Identifier != "-1")).ToList());
                    }

                    NotifyPropertyChanged(nameof(SearchText));
                    NotifyPropertyChanged(nameof(FilteredItems));
                }
            }
        }

        public Action<MultiSelectItem> action { get; set; }
        private string searchText;

        public async Task LoadItems() {
            // Loading starts after a 250 ms delay. The list update itself is posted to the main
            // thread by DisplaySelectableItems.
            await Task.Delay(250);
            LoadSelectableItems();
        }

        protected virtual void LoadSelectableItems() {
            // With no item type nothing is fetched, and all three lists stay empty.
            if (ItemType == null) return;
            var items = SimpleItemSelectFactory.GetItems(serviceLocator, ItemType, ParentItemId, SecondaryItemId);
            DisplaySelectableItems(items);
        }

        public void DisplaySelectableItems(List<MultiSelectItem> items) {
            // Every list assignment runs on the main thread, so the bound FilteredItems is
            // replaced and notified there.
            serviceLocator.Get<IThreadService>().RunOnMainThread(() => {
                // ModelItems and UnfilteredItems share the same list instance. FilteredItems is a
                // separate copy, so inserting the null row below leaves the other two unchanged.
                ModelItems = items;
                UnfilteredItems = items;
                FilteredItems = new ObservableCollection<MultiSelectItem>(items);
                if (NullSelectEnabled) {
                    // The null row starts checked when ItemSelectedId is "-1".
                    var nullItem = new MultiSelectItem("-1", "<None>", "-1".Equals(ItemSelectedId), false, MultiSelectItemType.Generic) { QaIdentifier = "NullItem" };
                    FilteredItems.Insert(0, nullItem);
                }
                this.SetSelectedItem(FilteredItems);
            });
        }

        /// <summary>
        /// Compares ItemSelectedId with Identifier first and, only if nothing matches, with
        /// DisplayValue. The first match is checked and becomes SelectedItem; with no match,
        /// SelectedItem keeps its previous value. For example, an ItemSelectedId of "High" that
        /// matches no identifier selects the row whose text is "High".
        /// </summary>
        protected virtual void SetSelectedItem(ObservableCollection<MultiSelectItem> Items) {
            var items = Items.Where(i => (i.Identifier != null) && (i.Identifier.Equals(ItemSelectedId)));
            if (items.Count() == 0) {
                items = Items.Where(i => (i.DisplayValue != null) && (i.DisplayValue.Equals(ItemSelectedId)));
            }

            if (items.Count() > 0) {
                var selectedItem = items.First();
                selectedItem.IsSelected = true;
                SelectedItem = selectedItem;
                NotifyPropertyChanged(nameof(SelectedItem));
            }
        }

        public virtual async Task<bool> ActionAndClose() {
            // The callback gets null when nothing is selected or the selected item's Id is -1;
            // otherwise it gets the item itself.
            action?.Invoke(SelectedItem == null || SelectedItem.Id == -1 ? null : SelectedItem);
            await NavigationDelegate.PopPopupAsync();
            return true;
        }

        /// <summary>
        /// A new command is built on each read. Cancelling pops the popup without calling the
        /// callback.
        /// </summary>
        public ICommand CancelCommand => new Command(() => NavigationDelegate.PopPopupAsync());
    }
}
