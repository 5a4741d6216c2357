/*
 * Defines navigation as a delegate covering page and modal stacks, popups, menu changes, alerts
 * and toasts. Pages are named by string, and an optional BaseViewModel can be handed to the target
 * page.
 */
using BraraNor.ViewModel;
using System.Threading.Tasks;

namespace BraraNor.Delegates
{
    public interface INavigationDelegate
    {
        Task PopModalAsync(bool animated = true);
        Task PopAsync(bool animated = true);
        /// <summary>
        /// NavBar defaults to false for modal pushes, while animated defaults to true.
        /// </summary>
        Task PushModalAsync(string pageName, BaseViewModel viewModel = null, bool animated = true, bool NavBar = false);
        Task PushAsync(string pageName, BaseViewModel viewModel = null, bool animated = true);
        /// <summary>
        /// A popup may be given its own INavigationDelegate, for the popup to use for further
        /// navigation.
        /// </summary>
        Task PushPopupAsync(string popupPageName, BaseViewModel viewModel = null, INavigationDelegate navigationDelegate = null);
        Task PopPopupAsync();
        void ResetToMainPage();
        Task PopAllPopupAsync();
        Task PopToRoot(bool animated = true);
        Task MenuChange(string pageType);
        Task ShowAlert(string title, string message, string cancel);
        /// <summary>
        /// ShowAlert is overloaded: with only a cancel label it returns a plain Task, and with
        /// accept and cancel labels it returns a Task of bool.
        /// </summary>
        Task<bool> ShowAlert(string title, string message, string accept, string cancel);
        Task ShowToast(string message);

    }
}
