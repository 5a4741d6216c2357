/*
 * Adds or replaces many items with one Reset notification instead of one event per item. Items are
 * written straight to the protected Items list, which raises nothing, and NotifyReset then raises
 * Count, the indexer and Reset together.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// An ObservableCollection that adds or replaces many items with a single change notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var item in collection)
            {
                Items.Add(item);
            }

            // An empty input still raises the reset.
            NotifyReset();
        }

        public void ReplaceRange(IEnumerable<T> collection)
        {
            // Clearing Items raises nothing, so listeners see the clear and the adds as a single
            // reset.
            Items.Clear();
            AddRange(collection);
        }

        private void NotifyReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
