/*
 * Specialises the simple item selector for contacts. It opens its popup in full size mode, and
 * when an item is chosen it replaces the item's display text with the contact's full name, looked
 * up by the item's id.
 */
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;
using BraraNor.Services;
using BraraNor.Utility;
using System;

namespace BraraNor.ViewModel.CustomControls
{
    public class ContactItemSelectViewModel : SimpleItemSelectViewModel
    {
        /// <summary>
        /// All arguments pass straight to the base constructor. PopupSizeMode.Full is the only
        /// value fixed here.
        /// </summary>
        public ContactItemSelectViewModel(
            string ItemType,
            string ItemSelectedId,
            string Title,
            string ParentItemId = null,
            bool NullSelectEnabled = false,
            Action<MultiSelectItem> action = null,
            string SecondaryItemId = null) : 
            base(ItemType, 
                ItemSelectedId, 
                Title, 
                ParentItemId, 
                NullSelectEnabled, 
                action,
                SecondaryItemId,
                PopupSizeMode.Full)
        {
        }


        public override MultiSelectItem SelectedItem 
        { 
            get => base.SelectedItem;
            set
            {
                if(value!=null)
                {
                    using (var contactProvider = ServiceLocator.Current.Get<IContactProvider>(true))
                    {
                        // The lookup runs on every assignment and opens and disposes a provider
                        // each time.
                        var contact = contactProvider.SelectById(value.Id);
                        if (contact != null)
                        {
                            // The passed object itself is changed before the base receives it, so
                            // the caller's instance also carries the full name. If no contact
                            // matches the id, the item keeps its DisplayValue and is still
                            // selected.
                            value.DisplayValue = contact.FullName;
                        }
                        base.SelectedItem = value;
                    }
                }
            }
        }
    }
}
