// Stands in for Rg.Plugins.Popup's PopupNavigation and its INavigation extensions: the stack of popups shown over
// the app, top last. Pushing shows a popup (it appears), popping hides it (it disappears).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The popups on screen.
    /// </summary>
    public class PopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// The popups shown, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (stack)
                {
                    return stack.ToList();
                }
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (stack)
            {
                if (stack.Contains(page))
                {
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                }
                stack.Add(page);
            }
            // Resources and application-level lookups of the popup go through the application.
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the top popup; IndexOutOfRangeException when none is shown.
        /// </summary>
        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (stack)
            {
                page = stack.LastOrDefault() ?? throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            return RemovePageAsync(page, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in PopupStack.Reverse())
            {
                await RemovePageAsync(page, animate);
            }
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (stack)
            {
                if (!stack.Remove(page))
                {
                    return Task.CompletedTask;
                }
            }
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Services;

    /// <summary>
    /// Popup navigation from any page's Navigation.
    /// </summary>
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true) =>
            PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation sender, bool animate = true) =>
            PopupNavigation.Instance.PopAsync(animate);

        public static Task PopAllPopupAsync(this INavigation sender, bool animate = true) =>
            PopupNavigation.Instance.PopAllAsync(animate);
    }
}
