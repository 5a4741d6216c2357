/*
 * Builds the help texts shown over the checklist screen: selecting a row, the Safe and Unsafe
 * counters and category headers. The words for inspection, safe, unsafe and category come from
 * LabelService, and the close command dismisses the popup it is shown in.
 */
using System.Windows.Input;
using BraraNor.Services;
using BraraNor.Strings.enUS;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The checklist's coach marks: what selecting a row, its Safe and Unsafe counters and a
    /// category header do.
    /// </summary>
    public class ChecklistHelpViewModel : BaseViewModel
    {
        public ChecklistHelpViewModel()
        {
            var labels = LabelService.Instance;
            Title = labels.LabelInspection() + " Checklist";
            SelectHelpText = "Tap a row that has observations to list and edit them.";
            SafeHelpText = "Tap " + labels.LabelSafe(null) + " to add a safe observation; press and hold it to add several at once.";
            UnsafeHelpText = "Tap " + labels.LabelUnsafe(null) + " to record an unsafe observation.";
            // The category label is lowercased so that it reads correctly in the middle of the
            // sentence.
            CategoryHelpText = "Tap a " + labels.LabelCategory().ToLower() + " to open or close it; its totals show as (safe,unsafe).";
            CloseCommand = GetCommand(async () => await NavigationDelegate.PopPopupAsync());
        }

        public string SelectHelpText { get; }

        public string SafeHelpText { get; }

        public string UnsafeHelpText { get; }

        public string CategoryHelpText { get; }

        public string CloseText => LabelCodes.Close;

        public ICommand CloseCommand { get; }
    }
}
