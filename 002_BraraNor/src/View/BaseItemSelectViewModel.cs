/*
 * Prepares the items for a selection list: the constructor points the model, unfiltered and
 * filtered collections at the caller's list, marks the item matching the given id and can prepend
 * a "<None>" entry. Each collection getter creates an empty collection when its field is null.
 */
using BraraNor.ViewModel;
using System;
using System.Collections.ObjectModel;

namespace BraraNor.View
{
    public class BaseItemSelectViewModel : BaseViewModel
    {
        ObservableCollection<MultiSelectItem> _ModelItems;
        // Contains all unfiltered items
        ObservableCollection<MultiSelectItem> _UnfilteredItems;
        // Contains items as filtered
        ObservableCollection<MultiSelectItem> _FilteredItems;

        bool NullSelectEnabled { get; set; }
        string Title { get; set; }

        public BaseItemSelectViewModel(ObservableCollection<MultiSelectItem> Items, int SelectedId, string Title, bool NullSelectEnabled = false)
        {
            this.Title = Title;
            // The fields are still null here, so each getter creates an empty collection and Clear
            // empties that, not the caller's list.
            ModelItems.Clear();
            UnfilteredItems.Clear();
            FilteredItems.Clear();

            // All three properties now share one instance, so changes through any of them reach
            // the caller's collection.
            ModelItems = Items;
            UnfilteredItems = Items;
            FilteredItems = Items;

            // Only the first item whose Identifier equals SelectedId is set selected; the rest
            // keep their IsSelected.
            foreach (MultiSelectItem item in Items)
            {
                if (item.Identifier.Equals(SelectedId))
                {
                    item.IsSelected = item.Identifier.Equals(SelectedId);
                    break;
                }
            }

            // Add -1 selection into list
            if(NullSelectEnabled)
            {
                // SelectedId 0 or below selects the none entry, e.g. SelectedId 0 gives it
                // IsSelected true.
                var noneItem = new MultiSelectItem("-1", "<None>", SelectedId <= 0, false, MultiSelectItemType.Generic);
                UnfilteredItems.Insert(0, noneItem);
                // Both lists are one instance here, so the entry goes in once, at index 0 of the
                // shared list.
                if (!ReferenceEquals(FilteredItems, UnfilteredItems))
                {
                    FilteredItems.Insert(0, noneItem);
                }
            }
        }

        public ObservableCollection<MultiSelectItem> ModelItems
        {
            get
            {
                if (_ModelItems == null)
                {
                    _ModelItems = new ObservableCollection<MultiSelectItem>();
                }
                return _ModelItems;
            }
            set
            {
                _ModelItems = value;
            }
        }

        public ObservableCollection<MultiSelectItem> UnfilteredItems
        {
            get
            {
                if (_UnfilteredItems == null)
                {
                    _UnfilteredItems = new ObservableCollection<MultiSelectItem>();
                }
                return _UnfilteredItems;
            }
            set
            {
                _UnfilteredItems = value;
            }
        }

        public ObservableCollection<MultiSelectItem> FilteredItems
        {
            get
            {
                if (_FilteredItems == null)
                {
                    _FilteredItems = new ObservableCollection<MultiSelectItem>();
                }
                return _FilteredItems;
            }
            set
            {
                _FilteredItems = value;
                // Only this setter notifies, so replacing FilteredItems refreshes bindings and
                // replacing the other two does not.
                NotifyPropertyChanged("FilteredItems");
            }
        }
    }
}
