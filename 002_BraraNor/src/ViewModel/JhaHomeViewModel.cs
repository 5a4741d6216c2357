/*
 * Home list for Jha collect forms. It subscribes to the dispatcher's Jha collection event when
 * built, opens JhaEntryPage for a new or an existing item, and removes its handlers on Dispose.
 */
using System;
using System.Threading.Tasks;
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
    public sealed class JhaHomeViewModel : CollectHomeViewModel
    {
        public JhaHomeViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(serviceLocator, navigationDelegate, LabelService.Instance.LabelJSA(), "jhaform")
        {
            DispatcherService.Instance.JhaCollectionChangedEvent += OnCollectionChanged;
        }

        /// <summary>
        /// A null argument starts a new entry; otherwise the entry view model is built around the
        /// chosen list item before the page is pushed.
        /// </summary>
        protected override async Task StartCollectAsync(CollectListItemViewModel existingJha = null)
        {
            JhaEntryViewModel viewModel = existingJha == null ? new JhaEntryViewModel(Sl, NavigationDelegate) :
                                          new JhaEntryViewModel(existingJha, Sl, NavigationDelegate);
            await NavigationDelegate.PushAsync("BraraNor.View.JhaEntryPage", viewModel);
        }

        /// <summary>
        /// Removes the handlers so the singleton dispatcher no longer keeps this instance alive.
        /// </summary>
        public override void Dispose()
        {
            DispatcherService.Instance.LogoutEvent -= OnLogout;
            DispatcherService.Instance.JhaCollectionChangedEvent -= OnCollectionChanged;
        }

        /// <summary>
        /// Raises the same event this instance listens to, so its own OnCollectionChanged runs as
        /// well as that of any other subscriber.
        /// </summary>
        protected override void CallDispatcher()
        {
            DispatcherService.Instance.InvokeJhaCollectionChanged(this, new EventArgs());
        }
    }
}
