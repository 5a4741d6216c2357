/*
 * Abstract base for list rows, carrying an ItemType tag that subclasses set to pick their row
 * kind.
 */
using System;
using BraraNor.ViewModel.ListItems.Abstraction;

namespace BraraNor.ViewModel.ListItems
{
    /// <summary>
    /// Default ListViewItemViewModel class.
    /// </summary>
    public abstract class ListViewItemViewModel : IListViewItemViewModel
    {
        public string ItemType { get; set; }

        /// <summary>
        /// Each instance gets its own new GUID string, unrelated to any stored record id.
        /// </summary>
        public string Id { get; private set; } = Guid.NewGuid().ToString();
    }
}
