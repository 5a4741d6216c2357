/*
 * View-model tests hand this delegate to a view model and then read its public list and counters.
 * Nothing is really navigated, so every call returns a completed task at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraraNor.Delegates;
using BraraNor.ViewModel;

namespace BraraNor.Tests.Core
{
    /// <summary>
    /// The page under a view model: records the alerts it shows, the pages it closes and the popup it
    /// opens (which closes when asked); the rest does nothing.
    /// </summary>
    internal class TestNavigation : INavigationDelegate
    {
        public List<string> Alerts { get; } = new List<string>();
        public int Pops, ModalPops, PopupsClosed;
        public BaseViewModel Popup;

        public Task ShowAlert(string title, string message, string cancel)
        {
            Alerts.Add(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Task.FromResult receives the count from before the increment; only the counter matters
        /// to the tests.
        /// </summary>
        public Task PopAsync(bool animated = true) => Task.FromResult(Pops++);
        public Task PopModalAsync(bool animated = true) => Task.FromResult(ModalPops++);
        public Task PopPopupAsync() => Task.FromResult(PopupsClosed++);

        public Task PushPopupAsync(string popupPageName, BaseViewModel viewModel = null, INavigationDelegate navigationDelegate = null)
        {
            // The popup's view model gets this delegate unless another is passed, so closing the
            // popup lands in PopupsClosed here. The viewModel argument must not be null.
            viewModel.NavigationDelegate = navigationDelegate ?? this;
            Popup = viewModel;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every two-button question is answered with false, as if cancelled.
        /// </summary>
        public Task<bool> ShowAlert(string title, string message, string accept, string cancel) => Task.FromResult(false);
        public Task PushModalAsync(string pageName, BaseViewModel viewModel = null, bool animated = true, bool NavBar = false) => Task.CompletedTask;
        public Task PushAsync(string pageName, BaseViewModel viewModel = null, bool animated = true) => Task.CompletedTask;
        public void ResetToMainPage() { }
        public Task PopAllPopupAsync() => Task.CompletedTask;
        public Task PopToRoot(bool animated = true) => Task.CompletedTask;
        public Task MenuChange(string pageType) => Task.CompletedTask;
        public Task ShowToast(string message) => Task.CompletedTask;
    }
}
