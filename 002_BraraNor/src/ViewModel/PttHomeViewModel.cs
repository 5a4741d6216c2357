/*
 * Binds the collect-home list to PTT forms. The base receives the PTT label and the "pttform"
 * folder, and this class adds only how a form is opened and which dispatcher event signals a
 * change. The constructor hooks OnCollectionChanged to the dispatcher's PTT event, Dispose unhooks
 * it, and CallDispatcher raises that event with this view model as sender.
 */
using System;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Home list of PTT forms, kept in the "pttform" folder; it reloads when an entry form or the
    /// sync reports a change.
    /// </summary>
    public sealed class PttHomeViewModel : CollectHomeViewModel
    {
        public PttHomeViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate)
            : base(serviceLocator, navigationDelegate, LabelService.Instance.LabelPTT(), "pttform")
        {
            DispatcherService.Instance.PttCollectionChangedEvent += OnCollectionChanged;
        }

        protected override async Task StartCollectAsync(CollectListItemViewModel existingPtt = null)
        {
            PttEntryViewModel viewModel = existingPtt == null ? new PttEntryViewModel(Sl, NavigationDelegate) :
                                          new PttEntryViewModel(existingPtt, Sl, NavigationDelegate);
            await NavigationDelegate.PushAsync("BraraNor.View.JhaEntryPage", viewModel);
        }

        public override void Dispose()
        {
            DispatcherService.Instance.LogoutEvent -= OnLogout;
            // Without this, the dispatcher singleton keeps a reference to this view model through
            // the handler.
            DispatcherService.Instance.PttCollectionChangedEvent -= OnCollectionChanged;
        }

        protected override void CallDispatcher()
        {
            DispatcherService.Instance.InvokePttCollectionChanged(this, new EventArgs());
        }
    }
}
