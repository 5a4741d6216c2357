/*
 * Supplies the texts of the open issues help popup. The refresh and select texts are built once in
 * the constructor with the issues label. The close command pops the popup through the navigation
 * delegate.
 */
using System.Windows.Input;
using BraraNor.Delegates;
using BraraNor.Services;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The help popup of the open issues list: what the toolbar buttons and a tap on a row do.
    /// </summary>
    public class OpenIssuesHelpViewModel : BaseViewModel
    {
        public OpenIssuesHelpViewModel(INavigationDelegate navigationDelegate)
        {
            NavigationDelegate = navigationDelegate;
            Title = LabelService.Instance.GetLabel("Frm.OpenIssues");
            // Lower-cased so the label reads naturally in the middle of the help sentences.
            var issues = LabelService.Instance.LabelIssues().ToLower();
            RefreshHelpText = string.Format("Refresh downloads the open {0} of your zone.", issues);
            SettingsHelpText = "Settings filters, sorts and picks the fields shown; the list is grouped by the first sort field.";
            SelectHelpText = string.Format("Tap one of the {0} to mark it corrected, add a photo or a comment. The next sync sends your changes.", issues);
        }

        public string RefreshHelpText { get; }

        public string SettingsHelpText { get; }

        public string SelectHelpText { get; }

        /// <summary>
        /// Read from LabelService on every get.
        /// </summary>
        public string CloseText => LabelService.Instance.GetLabel("Okay");

        /// <summary>
        /// Creates a new Command each time the property is read.
        /// </summary>
        public ICommand CloseCommand => new Command(async () => await NavigationDelegate.PopPopupAsync());
    }
}
