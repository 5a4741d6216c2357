/*
 * Lets the user choose one inspection type from a searchable popup list. LoadItems must be awaited
 * before anything shows. It builds the full list off the UI thread, marking the current id as
 * selected and a type with no parent categories as read-only, then calls Update to copy the
 * matches into FilteredItems. Select hands a pickable item to the caller's callback and closes the
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Picks the inspection type whose checklist is shown. A type without categories of its own
    /// is listed dimmed and cannot be picked.
    /// </summary>
    public class InspectionTypeSelectViewModel : BaseViewModel
    {
        private readonly int selectedId;
        private readonly Action<MultiSelectItem> action;
        /// <summary>
        /// The full, unfiltered list; it starts empty, so Update called before LoadItems shows
        /// nothing.
        /// </summary>
        private List<MultiSelectItem> items = new List<MultiSelectItem>();

        public InspectionTypeSelectViewModel(int selectedId, Action<MultiSelectItem> action)
        {
            this.selectedId = selectedId;
            this.action = action;
            Title = LabelService.Instance.LabelInspectionType();
            CancelCommand = GetCommand(async () => await NavigationDelegate.PopPopupAsync());
        }

        public ObservableCollection<MultiSelectItem> FilteredItems { get; } = new ObservableCollection<MultiSelectItem>();

        public string SearchText { get; set; }

        public ICommand CancelCommand { get; }

        public async Task LoadItems()
        {
            // The category provider is opened and disposed on the worker thread, and ToList runs
            // every category check before it is closed.
            items = await Task.Run(() =>
            {
                using (var categoryDb = ServiceLocator.Current.Get<ICategoryProvider>(true))
                {
                    return InspectionTypeService.Instance.GetOrderedInspectionTypeList()
                        .Select(t => new MultiSelectItem(t.Id, t.label, t.Id == selectedId, !categoryDb.AnyParentCategoriesExistForInspectionType(t.Id)))
                        .ToList();
                }
            });
            await Update();
        }

        /// <summary>
        /// Shows the types whose name holds the search text (all of them while it is empty).
        /// </summary>
        public Task Update()
        {
            FilteredItems.Clear();
            // The search text is trimmed and matched anywhere in the name, ignoring case: "  crane
            // " matches "Mobile Crane".
            foreach (var item in items.Where(i => string.IsNullOrWhiteSpace(SearchText) || i.DisplayValue.IndexOf(SearchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0))
            {
                FilteredItems.Add(item);
            }
            return Task.CompletedTask;
        }

        public async Task Select(MultiSelectItem item)
        {
            // A null or dimmed item is ignored and the popup stays open.
            if (item == null || item.IsReadOnly)
            {
                return;
            }
            // The callback runs before the popup closes.
            action(item);
            await NavigationDelegate.PopPopupAsync();
        }
    }
}
