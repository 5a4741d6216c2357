/*
 * Popup base class that fulfils INavigationDelegate only for messages: toasts and alerts work,
 * while every navigation member throws NotSupportedException. A view model bound to a popup must
 * therefore route its navigation elsewhere. GarnoTecPage.PushPopupAsync does this by pointing that
 * view model's NavigationDelegate at the given delegate or at the pushing page.
 */
namespace BraraNor.View {
    using Delegates;
    using Interfaces;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;
    using System;
    using System.Threading.Tasks;
    using ViewModel;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

    public class GarnoTecPopupPage : PopupPage, INavigationDelegate {
        /// <summary>
        /// Unlike GarnoTecPage, no background color is set here, so the popup keeps whatever
        /// PopupPage gives it.
        /// </summary>
        public GarnoTecPopupPage() {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Set by GarnoTecPage.PushPopupAsync together with BindingContext when a view model is
        /// supplied; otherwise it stays null.
        /// </summary>
        public BaseViewModel ViewModel { get; set; }

        public async Task ShowToast(string message) {
            // Same platform split as GarnoTecPage.ShowToast: a toast on Android, an alert
            // elsewhere.
            if (Device.OS != TargetPlatform.Android) {
                await DisplayAlert("Alert", message, "Okay");
            } else {
                DependencyService.Get<IToast>().ShowToast(message);
            }
        }

        /// <summary>
        /// Navigation calls on a popup fail at once with NotSupportedException, so a view model
        /// whose delegate is a popup fails at its first navigation call instead of silently staying
        /// put.
        /// </summary>
        public Task MenuChange(string pageType) {
            throw new NotSupportedException();
        }

        public Task PopAsync(bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PopModalAsync(bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PopPopupAsync() {
            throw new NotSupportedException();
        }

        public Task PopPopupCommentInputAsync(bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PopAllPopupAsync() {
            throw new NotSupportedException();
        }

        public Task PopToRoot(bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PushAsync(string pageName, BaseViewModel viewModel = null, bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PushIssuesHelpPopupAsync(INavigationDelegate navigationDelegate, bool animated = true) {
            throw new NotSupportedException();
        }

        public Task PushModalAsync(string pageName, BaseViewModel viewModel = null, bool animated = true, bool NavBar = false) {
            throw new NotSupportedException();
        }

        public Task PushPopupAsync(string popupPageName, BaseViewModel viewModel = null, INavigationDelegate navigationDelegate = null) {
            throw new NotSupportedException();
        }

        public Task PushPopupCommentInputAsync(CommentInputViewModel viewModel, INavigationDelegate navigationDelegate, bool animated = true) {
            throw new NotSupportedException();
        }

        public void ResetToMainPage() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Alerts, like the toast, are shown from the popup itself, so they work whichever page
        /// pushed it.
        /// </summary>
        public async Task ShowAlert(string title, string message, string cancel) {
            await DisplayAlert(title, message, cancel);
        }

        public async Task<bool> ShowAlert(string title, string message, string accept, string cancel) {
            return await DisplayAlert(title, message, accept, cancel);
        }

    }
}
