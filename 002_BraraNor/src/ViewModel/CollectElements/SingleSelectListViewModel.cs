/*
 * Presents a single-choice form element as a value picker whose command opens a popup list of the
 * element's options. The constructor preselects the option whose key matches the stored response.
 * A pick in the popup runs OnItemSelected, which updates the value fields and broadcasts the
 * change, and GetFormResponse returns the chosen key.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.ViewModel.CollectElements
{

    public class SingleSelectListViewModel : ValuePickerViewModel, IElementViewModel
    {
        private readonly MultiSelectItem[] items;

        public SingleSelectListViewModel(SingleSelectListElement element, SingleSelectListResponse response, INavigationDelegate navigationDelegate)
            : base(element.Label, element.Options?.FirstOrDefault(o => o.Key == response?.Value)?.Value, 0, element.IsRequired(), null, true)
        {
            Command = GetCommand(ShowListAsync);
            NavigationDelegate = navigationDelegate;
            Id = element.ElementId;

            // An option starts selected when its key equals the stored response value. The popup
            // list shares these same item objects.
            this.items = element.Options.Select(i => new MultiSelectItem(i.Key, i.Value, i.Key == response?.Value)).ToArray();
            // Without a response, the value fields keep the defaults set by the base constructor.
            // With one, the first flagged item wins, so duplicate keys resolve to the earliest
            // option.
            if (response != null)
            {
                var selectedItem = this.items.FirstOrDefault(i => i.IsSelected);
                Value = selectedItem?.DisplayValue;
                ValueId = selectedItem?.Id ?? 0;
                ValueKey = selectedItem?.Identifier;
            }
            NavigationDelegate = navigationDelegate;
        }

        public string Id { get; private set; }

        public virtual string InputControl
        {
            get { return "singleselect"; }
        }

        private async Task ShowListAsync()
        {
            var optionsVM = new SimpleItemSelectViewModel(null, Value, Label, null, !IsRequired, OnItemSelected, null, PopupSizeMode.Full);
            optionsVM.DisplaySelectableItems(items.ToList());

            // The popup page is found by its full type name, so renaming or moving that page
            // breaks this call.
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", optionsVM);
        }
        protected virtual void OnItemSelected(MultiSelectItem selectedItem)
        {
            // A null pick clears every item with a non-null key and resets ValueId to 0 and the
            // key and text to null.
            foreach (var item in items)
                if (item.Identifier != selectedItem?.Identifier)
                    item.IsSelected = false;

            ValueId = selectedItem?.Id ?? 0;
            ValueKey = selectedItem?.Identifier;
            Value = selectedItem?.DisplayValue;

            DispatcherService.Instance.InvokeValuePickerValueChanged(this, new ValuePickerValueChangedEventArgs(Id, ValueId, Value));
        }

        public virtual object GetFormResponse()
        {
            return ValueKey;
        }

    }
}
