/*
 * Supplies the collect entry base class with the label from LabelJSA and two fixed form keys, and
 * announces changes through the dispatcher's Jha collection event.
 */
using System;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Logging;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.Utility;
using BraraNor.View;
using Xamarin.Forms;
using BraraNor.ViewModel.ListItems;
using BraraNor.ViewModel.ListItems.Abstraction;
using BraraNor.Delegates;

namespace BraraNor.ViewModel
{
    public class JhaEntryViewModel : CollectEntryViewModel
    {
        /// <summary>
        /// Starts a new entry, while the second constructor wraps an existing list item.
        /// </summary>
        public JhaEntryViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(serviceLocator, navigationDelegate, LabelService.Instance.LabelJSA(), "SPSA", "jhaform")
        {

        }

        public JhaEntryViewModel(CollectListItemViewModel jhaListItem, IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(jhaListItem, serviceLocator, navigationDelegate, LabelService.Instance.LabelJSA(), "SPSA", "jhaform")
        {
        }

        /// <summary>
        /// Raises JhaCollectionChangedEvent, which JhaHomeViewModel subscribes to in its
        /// constructor, so a change here makes that home list run OnCollectionChanged.
        /// </summary>
        protected override void CallDispather()
        {
            DispatcherService.Instance.InvokeJhaCollectionChanged(this, new EventArgs());
        }
    }
}
