// Stands in for the Platform of Xamarin.Forms.Platform.Android: it shows the application's pages (main page, modal
// stack, popups on top), tells pages when they appear and disappear, makes renderers for what is shown, shows
// alerts and action sheets until they are answered, and handles the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The screen of the loaded application. Device hooks: Application, Dialogs, Answer, HandleBackPressed,
    /// GetRenderer.
    /// </summary>
    public sealed class Platform : INavigation
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly List<object> dialogs = new List<object>();
        static readonly object subscriber = new object();
        static List<Page> shown = new List<Page>();
        static Platform current;
        static readonly System.Reflection.PropertyInfo platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        readonly List<Page> modals = new List<Page>();

        readonly Application app;

        Platform(Application application)
        {
            app = application;
        }

        /// <summary>
        /// The application on screen, once an activity loaded it.
        /// </summary>
        public static Application Application => current?.app;

        /// <summary>
        /// Alerts (AlertArguments), action sheets (ActionSheetArguments) and prompts (PromptArguments) waiting for an
        /// answer, oldest first.
        /// </summary>
        public static IReadOnlyList<object> Dialogs
        {
            get
            {
                lock (dialogs)
                {
                    return dialogs.ToList();
                }
            }
        }

        /// <summary>
        /// Shows the application: its main page, and the pages it navigates to from now on.
        /// </summary>
        internal static void Load(Application application)
        {
            if (current?.app == application)
            {
                return;
            }
            if (current != null)
            {
                current.app.PropertyChanged -= current.OnApplicationPropertyChanged;
            }
            current = new Platform(application);
            application.NavigationProxy.Inner = current;
            application.PropertyChanged += current.OnApplicationPropertyChanged;
            MainThread.Idle -= Reconcile;
            MainThread.Idle += Reconcile;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => Show(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => Show(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, args) => Show(args));
            Reconcile();
        }

        /// <summary>
        /// Takes the application off the screen (the activity is gone).
        /// </summary>
        internal static void Unload()
        {
            if (current == null)
            {
                return;
            }
            current.app.PropertyChanged -= current.OnApplicationPropertyChanged;
            current = null;
            MainThread.Idle -= Reconcile;
            foreach (var page in Enumerable.Reverse(shown))
            {
                page.SendDisappearing();
            }
            shown = new List<Page>();
            lock (dialogs)
            {
                dialogs.Clear();
            }
        }

        /// <summary>
        /// The back key: the top modal page, else the main page handles it (a navigation page pops, a presented
        /// master closes). A modal page that does not handle it is popped. False when nothing took it.
        /// </summary>
        public static bool HandleBackPressed()
        {
            if (current == null)
            {
                return false;
            }
            var modal = current.modals.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    current.app.MainPage.Navigation.PopModalAsync();
                }
                return true;
            }
            return current.app.MainPage?.SendBackButtonPressed() ?? false;
        }

        /// <summary>
        /// Device hook for the back key before the activity gets it: an open menu drawer (a presented flyout page on
        /// screen, no popup over it) closes, as Android's drawer does. True when it closed.
        /// </summary>
        public static bool CloseDrawer()
        {
            var root = current?.modals.LastOrDefault() ?? current?.app.MainPage;
            if (root is FlyoutPage flyout && flyout.IsPresented && PopupNavigation.Instance.PopupStack.Count == 0)
            {
                flyout.IsPresented = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Answers the oldest dialog: an alert with its accept or cancel button, an action sheet with one of its
        /// buttons, a prompt with the text typed (or its cancel button). False when no dialog has that button.
        /// </summary>
        public static bool Answer(string button)
        {
            object dialog = Dialogs.FirstOrDefault();
            switch (dialog)
            {
                case AlertArguments alert when Same(button, alert.Accept) || Same(button, alert.Cancel):
                    Close(dialog);
                    alert.SetResult(Same(button, alert.Accept));
                    return true;
                case ActionSheetArguments sheet:
                    var chosen = (sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(b => Same(button, b));
                    if (chosen == null)
                    {
                        return false;
                    }
                    Close(dialog);
                    sheet.SetResult(chosen);
                    return true;
                case PromptArguments prompt:
                    Close(dialog);
                    prompt.SetResult(Same(button, prompt.Cancel) ? null : button);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The renderer of an element shown on screen; made (with the registered renderer) the first time.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) => renderers.GetValue(element, CreateRenderer);

        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            // Forms holds back what needs the platform (alerts of a page, native sizes) until the element is on it.
            platformEnabled.SetValue(element, true);
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, Forms.Context)
                ?? new DefaultRenderer(Forms.Context);
            renderer.SetElement(element);
            return renderer;
        }

        static bool Same(string a, string b) => b != null && string.Equals(a?.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static void Show(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Add(dialog);
            }
        }

        static void Close(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
        }

        /// <summary>
        /// Tells the pages that came on screen that they appear, and those that left that they disappear.
        /// </summary>
        static void Reconcile()
        {
            if (current == null)
            {
                return;
            }
            var now = new List<Page>();
            var root = current.modals.LastOrDefault() ?? current.app.MainPage;
            LayOut(root);
            AddShown(now, root);
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                LayOut(popup);
                now.Add(popup);
            }
            foreach (var page in now)
            {
                // A page that came into a container after its layout (a new detail, a pushed page) gets laid out.
                if (page.Width <= 0 && page.Parent is Page container && container.Width > 0)
                {
                    container.ForceLayout();
                }
            }
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var came = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var page in gone)
            {
                page.SendDisappearing();
            }
            foreach (var page in came)
            {
                Render(page, false);
                Render(page, true);
                page.SendAppearing();
            }
        }

        /// <summary>
        /// As on a phone, the visible views of a page that comes on screen get their renderers (first pass), then
        /// their sizes (second pass: each layout lays out its children again, now that they are on the platform),
        /// before it appears. Pages inside it come on their own.
        /// </summary>
        static void Render(VisualElement element, bool layOut)
        {
            if (!element.IsVisible)
            {
                return;
            }
            if (layOut)
            {
                (element as Layout)?.ForceLayout();
            }
            else
            {
                GetRenderer(element);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>().Where(c => !(c is Page)))
            {
                Render(child, layOut);
            }
        }

        /// <summary>
        /// A page on screen fills the screen (its size follows the screen when it turns).
        /// </summary>
        static void LayOut(Page page)
        {
            var size = Device.Info.ScaledScreenSize;
            var bounds = new Rectangle(0, 0, size.Width, size.Height);
            if (page is IFlyoutPageController flyout)
            {
                // The drawer leaves the width of the menu button uncovered.
                flyout.FlyoutBounds = new Rectangle(0, 0, Math.Max(0, size.Width - 56), size.Height);
                flyout.DetailBounds = bounds;
            }
            if (page != null && page.Bounds != bounds)
            {
                page.Layout(bounds);
            }
        }

        static void AddShown(List<Page> pages, Page page)
        {
            if (page == null)
            {
                return;
            }
            pages.Add(page);
            switch (page)
            {
                case NavigationPage navigation:
                    AddShown(pages, navigation.CurrentPage);
                    break;
                case FlyoutPage flyout:
                    AddShown(pages, flyout.Flyout);
                    AddShown(pages, flyout.Detail);
                    break;
                case TabbedPage tabbed:
                    AddShown(pages, tabbed.CurrentPage);
                    break;
            }
        }

        /// <summary>
        /// A new main page replaces the whole screen, modal pages included.
        /// </summary>
        void OnApplicationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                modals.Clear();
            }
        }

        IReadOnlyList<Page> INavigation.ModalStack => modals.ToList();

        IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

        Task INavigation.PushModalAsync(Page page) => ((INavigation)this).PushModalAsync(page, true);

        Task INavigation.PushModalAsync(Page page, bool animated)
        {
            modals.Add(page);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            var page = modals.LastOrDefault();
            if (page != null)
            {
                modals.RemoveAt(modals.Count - 1);
            }
            return Task.FromResult(page);
        }

        static Exception NotGlobal(string what) =>
            new InvalidOperationException(what + " is not supported globally on Android, please use a NavigationPage.");

        void INavigation.InsertPageBefore(Page page, Page before) => throw NotGlobal("InsertPageBefore");

        Task<Page> INavigation.PopAsync() => throw NotGlobal("PopAsync");

        Task<Page> INavigation.PopAsync(bool animated) => throw NotGlobal("PopAsync");

        Task INavigation.PopToRootAsync() => throw NotGlobal("PopToRootAsync");

        Task INavigation.PopToRootAsync(bool animated) => throw NotGlobal("PopToRootAsync");

        Task INavigation.PushAsync(Page page) => throw NotGlobal("PushAsync");

        Task INavigation.PushAsync(Page page, bool animated) => throw NotGlobal("PushAsync");

        void INavigation.RemovePage(Page page) => throw NotGlobal("RemovePage");
    }
}
