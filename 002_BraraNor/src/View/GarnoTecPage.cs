/*
 * Base for content pages that view models drive through the INavigationDelegate interface: alerts,
 * toasts, and pushing or popping pages, modals and popups. The push methods take a type name and
 * build the page by reflection. When a view model is given, they make it the page's ViewModel and
 * BindingContext and point its NavigationDelegate at the new page, so later navigation calls from
 * that view model go through the page it belongs to. Popups differ: their view model's delegate is
 * the caller, or this page by default. The page also reports portrait or landscape changes to its
 * bound view model.
 */
namespace BraraNor.View {
    using Delegates;
    using Rg.Plugins.Popup.Extensions;
    using System;
    using System.Threading.Tasks;
    using ViewModel;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

    public abstract class GarnoTecPage : ContentPage, INavigationDelegate {
        /// <summary>
        /// False until the first layout, so a first allocation in portrait (say 400 by 800) counts
        /// as a change and sets IsPortraitMode to true.
        /// </summary>
        bool isPortrait;

        public GarnoTecPage() {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            BackgroundColor = Color.White;
        }

        public BaseViewModel ViewModel { get; set; }

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);

            // A change is flagged only when the size crosses from one orientation to the other; a
            // square size (width equal to height) matches neither test, so nothing is reported,
            // yet isPortrait becomes false.
            bool orientationChanged = (isPortrait && width > height) || (!isPortrait && width < height);
            isPortrait = height > width;

            if (orientationChanged && BindingContext != null) {
                // Reads BindingContext rather than the ViewModel property, so a page bound to
                // something other than a BaseViewModel gets no update.
                var vm = BindingContext as BaseViewModel;
                if (vm != null) {
                    vm.IsPortraitMode = isPortrait;
                }
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();
        }

        public async Task ShowToast(string message) {
            // Android gets a native toast through the IToast dependency service; every other
            // platform gets a modal alert titled "Alert" that the caller's await waits on.
            if (Device.OS != TargetPlatform.Android) {
                await ShowAlert("Alert", message, "Okay");
            } else {
                DependencyService.Get<Interfaces.IToast>().ShowToast(message);
            }
        }

        public async Task ShowAlert(string title, string message, string cancel) {
            await DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// Returns true when the user taps accept and false on cancel.
        /// </summary>
        public async Task<bool> ShowAlert(string title, string message, string accept, string cancel) {
            return await DisplayAlert(title, message, accept, cancel);
        }

        public async Task PopModalAsync(bool animated = true) {
            await Navigation.PopModalAsync(animated);
        }

        public async Task PopAsync(bool animated = true) {
            await Navigation.PopAsync(animated);
        }

        /// <summary>
        /// Builds the page by its type name, which must be fully qualified. The type needs a public
        /// parameterless constructor and must derive from GarnoTecPage, or this throws
        /// ArgumentException.
        /// </summary>
        public async Task PushModalAsync(string pageName, BaseViewModel viewModel = null, bool animated = true, bool NavBar = false) {
            var type = System.Type.GetType(pageName);
            if (type != null) {
                // There is no fallback to a constructor that takes the view model, as PushAsync
                // has.
                var instance = Activator.CreateInstance(type);
                // GarnoTecPage already implements INavigationDelegate, so the second test is the
                // one that decides.
                if (instance is INavigationDelegate && instance is GarnoTecPage) {
                    // Without a view model, the new page keeps whatever binding its own
                    // constructor set up.
                    if (viewModel != null) {
                        viewModel.NavigationDelegate = instance as GarnoTecPage;
                        (instance as GarnoTecPage).ViewModel = viewModel;
                        (instance as GarnoTecPage).BindingContext = viewModel;
                    }

                    // With NavBar the modal is wrapped in its own GarnoTecNavigationPage, giving
                    // it a navigation bar and a stack of its own; otherwise the bare page is
                    // pushed.
                    if (NavBar) {
                        await Navigation.PushModalAsync(new GarnoTecNavigationPage(instance as ContentPage), animated);
                    } else {
                        await Navigation.PushModalAsync(instance as ContentPage, animated);
                    }

                    return;
                } else {
                    throw new ArgumentException(string.Format("The type '{0}' must be a subclass of GarnoTecPage", pageName));
                }
            }
            throw new ArgumentException(string.Format("Failed to resolve type: {0}", pageName));
        }

        /// <summary>
        /// Unlike PushModalAsync, a name that does not resolve or a type that is not a
        /// GarnoTecPage is ignored without an error.
        /// </summary>
        public async Task PushAsync(string pageName, BaseViewModel viewModel = null, bool animated = true) {
            var type = System.Type.GetType(pageName);
            if (type != null) {
                object instance = null;
                try {
                    instance = Activator.CreateInstance(type);
                } catch {
                    // If the parameterless constructor is missing or throws, the page is built
                    // again through a constructor that takes the view model; if that also fails,
                    // the exception reaches the caller.
                    instance = Activator.CreateInstance(type, viewModel);
                }
                if (instance is INavigationDelegate && instance is GarnoTecPage) {
                    if (viewModel != null) {
                        // These assignments run even when the page was built from the view model
                        // constructor, so the wiring is the same either way.
                        viewModel.NavigationDelegate = instance as GarnoTecPage;
                        (instance as GarnoTecPage).ViewModel = viewModel;
                        (instance as GarnoTecPage).BindingContext = viewModel;
                    }

                    var page = instance as ContentPage;
                    await Navigation.PushAsync(page, animated);

                    return;
                }
            }
        }

        public async Task PopToRoot(bool animated = true) {
            await Navigation.PopToRootAsync(animated);
        }

        public async Task PushPopupAsync(string popupPageName, BaseViewModel viewModel = null, INavigationDelegate navigationDelegate = null) {
            var type = System.Type.GetType(popupPageName);
            if (type != null) {
                // As in PushModalAsync, only the parameterless constructor is tried.
                var instance = Activator.CreateInstance(type);
                if (instance is GarnoTecPopupPage) {
                    var popupPage = instance as GarnoTecPopupPage;
                    if (viewModel != null) {
                        popupPage.ViewModel = viewModel;
                        popupPage.BindingContext = viewModel;

                        // A popup cannot navigate (GarnoTecPopupPage throws NotSupportedException
                        // for navigation), so its view model reports to the given delegate or, by
                        // default, to this page.
                        popupPage.ViewModel.NavigationDelegate = navigationDelegate ?? this;
                    }
                    // Popups are always pushed without animation.
                    await Navigation.PushPopupAsync(popupPage, false);
                    return;
                } else {
                    throw new ArgumentException(string.Format("The type '{0}' must be a subclass of GarnoTecPopupPage", popupPageName));
                }
            }
            throw new ArgumentException(string.Format("Failed to resolve type: {0}", popupPageName));
        }

        public async Task PopPopupAsync() {
            try {
                // An IndexOutOfRangeException from the popup call is discarded, so the returned
                // task completes normally; any other exception still reaches the caller.
                await Navigation.PopPopupAsync(false);
            } catch (IndexOutOfRangeException) {
            }
        }

        public void ResetToMainPage() {
            // The reset is handed entirely to the app; this page's own stack is not touched here.
            App.CurrentApp.GoToMainRootPage();
        }

        public async Task PopAllPopupAsync() {
            await Navigation.PopAllPopupAsync();
        }

        public async Task MenuChange(string pageType) {
            // The launch mode is fixed to NEW_ACTION_ITEM_ASSIGNED whatever pageType is passed.
            var launchOptions = new GarnoTecLaunchOptions
            {
                Mode = GarnoTecLaunchOptionsMode.NEW_ACTION_ITEM_ASSIGNED
            };
            await App.CurrentApp.MenuChange(pageType, launchOptions);
        }
    }
}
