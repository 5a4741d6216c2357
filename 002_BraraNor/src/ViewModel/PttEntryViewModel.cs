/*
 * Configures the shared collect entry form for PTT records: the PTT label as title, the "PTT"
 * definition and the "pttform" folder. It serves both a new entry and an existing list item. It
 * announces changes by raising the PTT collection-changed event.
 */
using System;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Entry form for one PTT: the "PTT" definition, saved in the "pttform" folder.
    /// </summary>
    public class PttEntryViewModel : CollectEntryViewModel
    {
        public PttEntryViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(serviceLocator, navigationDelegate, LabelService.Instance.LabelPTT(), "PTT", "pttform")
        {
        }

        /// <summary>
        /// Opens an existing PTT from its list item, with the same label, definition and folder as
        /// a new entry.
        /// </summary>
        public PttEntryViewModel(CollectListItemViewModel pttListItem, IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(pttListItem, serviceLocator, navigationDelegate, LabelService.Instance.LabelPTT(), "PTT", "pttform")
        {
        }

        protected override void CallDispather()
        {
            // Sends empty EventArgs, so listeners learn only that the PTT collection changed and
            // not which entry changed.
            DispatcherService.Instance.InvokePttCollectionChanged(this, new EventArgs());
        }
    }
}
