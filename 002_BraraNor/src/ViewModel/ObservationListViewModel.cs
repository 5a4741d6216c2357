/*
 * Backs a list page of observations for one inspection category, optionally narrowed to a company
 * and a contact, and split by safe and unsafe toggles. LoadAsync runs Load on a worker thread,
 * which fills Items and its view-model copy UnfilteredItems. FilterList then picks the rows that
 * match the toggles and swaps them into the bound FilteredItems on the UI thread. Changing either
 * toggle starts a new load. Deleting a row removes it from both lists and tells a registered
 * CheckListViewModel. Loading and NoItemsFoundVisible are raised by hand around each pass, so the
 * empty message appears only after a load finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Utility;
using BraraNor.View;
using Xamarin.Forms;
using BraraNor.ViewModel.Enumerations;

namespace BraraNor.ViewModel
{
    public class ObservationListViewModel : BaseViewModel
    {
        public int InspectionId { get; set; }

        public int InspectionTypeId { get; set; }

        public int CategoryId { get; set; }

        public int? CompanyId { get; set; }

        public int? ContactId { get; set; }

        /// <summary>
        /// Raw observation models from the last full query; the single-observation path in Load
        /// edits this list in place by index.
        /// </summary>
        public List<Observation> Items { get; set; }

        /// <summary>
        /// View-model copy of Items before safe/unsafe filtering; null until the first full Load.
        /// </summary>
        private List<ObservationListItemViewModel> UnfilteredItems { get; set; }

        /// <summary>
        /// Starts true so the no-items message stays hidden before the first load completes.
        /// </summary>
        public bool Loading { get; set; } = true;

        public ObservableRangeCollection<ObservationListItemViewModel> FilteredItems { get; set; } = new ObservableRangeCollection<ObservationListItemViewModel>();

        private bool _ShowSafe = true;

        public bool ShowSafe
        {
            get
            {
                return _ShowSafe;
            }
            set
            {
                // Only a real change triggers a reload. The reload is started without awaiting, so
                // the setter returns before the list updates.
                if (value != _ShowSafe)
                {
                    _ShowSafe = value;
                    LoadAsync();
                }
                else
                {
                    _ShowSafe = value;
                }
            }
        }
        private bool _ShowUnsafe = true;

        public bool ShowUnsafe
        {
            get
            {
                return _ShowUnsafe;
            }
            set
            {
                // Same rule as ShowSafe: only a real change triggers a reload.
                if (value != _ShowUnsafe)
                {
                    _ShowUnsafe = value;
                    LoadAsync();
                }
                else
                {
                    _ShowUnsafe = value;
                }
            }
        }

        public string SafeLabel
        {
            get
            {
                // The label is looked up per inspection type, which the constructor resolves from
                // the category.
                return LabelService.Instance.GetLabel("Btn.Safe", InspectionTypeId);
            }
        }

        public string UnsafeLabel
        {
            get
            {
                return LabelService.Instance.GetLabel("Btn.Unsafe", InspectionTypeId);
            }
        }

        public string NoItemsFound
        {
            get
            {
                return LabelService.Instance.GetLabel("ObservationListNoObservationsFound", InspectionTypeId);
            }
        }

        public bool NoItemsFoundVisible
        {
            get
            {
                // For example, after a load with both toggles off, Loading is false and
                // FilteredItems is empty, so this returns true.
                return !Loading && (FilteredItems == null || FilteredItems.Count == 0);
            }

        }
        private ICommand _DeleteObservation;

        /// <summary>
        /// The command is built on first access and then cached in the backing field.
        /// </summary>
        public ICommand DeleteObservation => _DeleteObservation ?? (_DeleteObservation = this.GetCommand<ObservationListItemViewModel>(item => Delete(item)));

        private async Task Delete(ObservationListItemViewModel item)
        {
            // Stored data is deleted first, whether or not the row is still found in the lists
            // below.
            ObservationService.Instance.DeleteObservationsAndRelatedData(new[] { item.ObservationId });

            try
            {
                ObservationListItemViewModel target;
                // First throws if either list lacks the row, or if UnfilteredItems is still null.
                // The catch then falls back to a full reload, which no longer returns the deleted
                // row.
                target = FilteredItems.Where(i => i.ObservationId == item.ObservationId).First();
                FilteredItems.Remove(target);

                target = UnfilteredItems.Where(i => i.ObservationId == item.ObservationId).First();
                UnfilteredItems.Remove(target);
            }
            catch (Exception)
            {
                await LoadAsync();
            }

            // The checklist is kept in step only when a CheckListViewModel is registered.
            if (ViewModelLocator.Instance.HasViewModel<CheckListViewModel>())
            {
                ViewModelLocator.Instance.Get<CheckListViewModel>().DeleteObservation(item.ObservationId);
            }
        }


        /// <summary>
        /// Resolves the inspection type from the category, which the labels need, and takes the
        /// title from the category name. It does not load rows; LoadAsync has to be called
        /// separately.
        /// </summary>
        public ObservationListViewModel(int inspectionId, int categoryId, int? companyId, int? contactId)
        {
            InspectionId = inspectionId;
            CategoryId = categoryId;

            using (var provider = ServiceLocator.Current.Get<IInspectionTypeProvider>())
            {
                InspectionTypeId = provider.SelectInspectionTypeIdByCategoryId(categoryId);
            }

            CompanyId = companyId;
            ContactId = contactId;

            using (var provider = ServiceLocator.Current.Get<ICategoryProvider>())
            {
                Title = provider.SelectCategoryNameById(CategoryId);
            }
        }
        /// <summary>
        /// Waits 250 ms, then runs Load on the thread pool and FilterList after it. With an id,
        /// only that observation is refreshed; without one, everything is queried again.
        /// </summary>
        public async Task LoadAsync(int? observationId = null)
        {
            await Task.Delay(250);

            await Task.Run(() => Load(observationId)).ContinueWith(arg =>
            {
                FilterList();
            });
        }

        private void Load(int? observationId)
        {
            // Loading and NoItemsFoundVisible are raised, and FilteredItems is emptied before
            // loading, on the UI thread, since Load itself runs on a worker thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (FilteredItems.Count > 0)
                {
                    FilteredItems.Clear();
                }
                if (Loading == false)
                {
                    Loading = true;
                    NotifyPropertyChanged(nameof(Loading));
                }
                NotifyPropertyChanged(nameof(NoItemsFoundVisible));
            });

            // The provider is disposed once the query or lookup is done.
            using (var provider = ServiceLocator.Current.Get<IObservationProvider>())
            {
                // This refresh path works on Items and UnfilteredItems from an earlier full load.
                if (observationId != null)
                {
                    var observation = provider.SelectById((int)observationId);
                    if (observation != null)
                    {
                        // An observation not already in Items is left out, so this path never adds
                        // new rows.
                        var itemIndex = Items.FindIndex(obj => obj.Id == observation.Id);
                        if (itemIndex >= 0)
                        {
                            var unfilteredIndex = UnfilteredItems.FindIndex(obj => obj.ObservationId == observation.Id);

                            // A row that no longer belongs to the chosen contact or company is
                            // dropped instead of updated. For example, with ContactId 5 and
                            // ContactIdFK 7 it is removed from both lists.
                            if ((ContactId != null && observation.ContactIdFK.Equals(ContactId.Value) == false)
                                || (CompanyId != null && observation.CompanyIdFK.Equals(CompanyId.Value) == false))
                            {
                                Items.RemoveAt(itemIndex);
                                if (unfilteredIndex != -1)
                                {
                                    UnfilteredItems.RemoveAt(unfilteredIndex);
                                }
                                return;
                            }

                            Items[itemIndex] = observation;
                            // Uses the conversion from Observation to the item view model, the
                            // same conversion the full load uses.
                            var itemViewModel = (ObservationListItemViewModel)observation;

                            if (unfilteredIndex != -1)
                            {
                                UnfilteredItems[unfilteredIndex] = itemViewModel;
                            }
                        }
                    }
                }
                else
                {
                    // A full load replaces both lists with new instances instead of editing them.
                    Items = provider.SelectBy(CategoryId, InspectionId, ContactId, CompanyId).ToList();

                    List<ObservationListItemViewModel> unfliteredList = new List<ObservationListItemViewModel>();
                    foreach (var i in Items)
                    {
                        var obsItem = (ObservationListItemViewModel)i;
                        unfliteredList.Add(obsItem);
                    }

                    UnfilteredItems = unfliteredList;
                }
            }
        }

        private void FilterList()
        {
            // With both toggles on, both types pass; with both off, the result is empty. Rows of
            // any other ObservationType never pass.
            var items = UnfilteredItems
                .Where(o => (ShowSafe && o.ObservationType == ObservationType.Safe)
                         || (ShowUnsafe && o.ObservationType == ObservationType.Unsafe)).ToArray();

            // The bound list is replaced on the UI thread, so overlapping loads do not both append.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                FilteredItems.Clear();
                FilteredItems.AddRange(items);
                Loading = false;
                // NoItemsFoundVisible reads both Loading and the count, so it is raised after both
                // have changed.
                NotifyPropertyChanged(nameof(NoItemsFoundVisible));
                NotifyPropertyChanged(nameof(Loading));
            });
        }

        /// <summary>
        /// Opens the details page modally for a tapped item. Unlike ContinueWithItem, it passes no
        /// parent view model.
        /// </summary>
        private void SelectedItemAction(ObservationListItemViewModel item)
        {
            if (item != null)
            {
                NavigationDelegate.PushModalAsync("BraraNor.View.ObservationDetailsPage",
                    new ObservationDetailsViewModel(ServiceLocator.Current, InspectionId, item.ObservationType, item.ObservationId, NavigationDelegate, null), true,false);
            }
        }
        /// <summary>
        /// Shows a loading flag on the item and builds the details view model on the calling thread
        /// with this list as its parent. It then queues the modal push on the UI thread.
        /// </summary>
        public void ContinueWithItem(ObservationListItemViewModel item)
        {
            if (item != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    item.LoadingObservation = true;
                });

                var viewModel = new ObservationDetailsViewModel(ServiceLocator.Current, InspectionId, item.ObservationType, item.ObservationId, NavigationDelegate, this);

                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationDelegate.PushModalAsync("BraraNor.View.ObservationDetailsPage", viewModel, true,false);
                });
                // The flag reset is queued separately and is not awaited together with the push,
                // so it can run before navigation finishes.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    item.LoadingObservation = false;
                });
            }
        }
    }
}
