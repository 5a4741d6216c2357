/*
 * Multi-selection variant of the item picker popup. Setting SelectedItem toggles a row's
 * IsSelected flag instead of choosing a single value. Rows found in the passed-in SelectedItems
 * start checked. The save command hands the checked rows to a callback and then closes the popup.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using BraraNor.Services;
using BraraNor.Strings.enUS;

namespace BraraNor.ViewModel
{
    public class MultiItemSelectViewModel : SimpleItemSelectViewModel
    {
        public IEnumerable<MultiSelectItem> SelectedItems { get; set; }
        
        readonly Action<List<MultiSelectItem>> multiaction;
        private MultiSelectItem selectedItem;

        /// <summary>
        /// Passes null as the base single-select action and asks for a full-size popup. The
        /// multi-select callback is stored separately.
        /// </summary>
        public MultiItemSelectViewModel(
            String ItemType, 
            IEnumerable<MultiSelectItem> selectedItems,
            String Title,
            String ParentItemId = null,
            bool NullSelectEnabled = false,
            Action<List<MultiSelectItem>> multiaction = null,
            String SecondaryItemId = null) : base(ItemType, null, Title, ParentItemId, NullSelectEnabled, null, SecondaryItemId, PopupSizeMode.Full)
        {
            this.multiaction = multiaction;
            this.SelectedItems = selectedItems;
        }

        public MultiSelectItem SelectedItem { 
            get { return selectedItem; }
            set{
                selectedItem = value;
                // A null or read-only row is cleared at once, so it is never toggled.
                if (selectedItem == null || selectedItem.IsReadOnly)
                {
                    selectedItem = null;
                    NotifyPropertyChanged("SelectedItem");
                    return;
                }

                // A row whose Identifier is "-1" is neither toggled nor cleared, and it stays as
                // the selected item.
                if (!selectedItem.Identifier.Equals("-1"))
                {
                    // Matches by Identifier. First throws when nothing matches. Clearing the
                    // selection afterward lets the same row be tapped again.
                    FilteredItems.Where(i => i.Identifier == value.Identifier).First().IsSelected = !value.IsSelected;
                    selectedItem = null;
                    NotifyPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Only sets flags and never clears them. Contains uses MultiSelectItem.Equals, so a row
        /// counts as selected when any entry has the same Identifier.
        /// </summary>
        protected override void SetSelectedItem(ObservableCollection<MultiSelectItem> Items)
        {
            foreach (MultiSelectItem item in Items)
            {
                if (SelectedItems != null && SelectedItems.Contains(item))
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// A new Command is built on each read.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    MultiActionAndClose();
                });               
            }
        }

        /// <summary>
        /// Closes the popup whether or not a callback was given. The pop call is not awaited.
        /// </summary>
        protected virtual void MultiActionAndClose()
        {
            if (multiaction != null)
            {
                //I need to set FilteredItems to the thing it was initialized to so that it finds the correct selected items.
                FilteredItems = new ObservableCollection<MultiSelectItem>(UnfilteredItems);
                //Find out who is selected
                List<MultiSelectItem> selecteditems = FilteredItems.Where(i => i.IsSelected).ToList();

                multiaction(selecteditems);
            }

            NavigationDelegate.PopPopupAsync();
        }
        
    }    
}
