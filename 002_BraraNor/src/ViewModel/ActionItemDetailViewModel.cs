using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using BraraNor.ViewModel.CustomControls;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// One action item (name, description, due date) and the signed-in user's progress on it. Save
    /// stores a new progress marked as changed, so the next sync sends it.
    /// </summary>
    public class ActionItemDetailViewModel : TitleBarViewModel
    {
        private readonly ActionItemViewModel item;

        public ActionItemDetailViewModel(ActionItemViewModel item)
        {
            this.item = item;
            Title = "Edit Action Item";
            SubmitCommand = GetCommand(Save);
            Name = new ValueDisplayViewModel("Name", item.Title);
            Description = new ValueDisplayViewModel("Description", item.Description);
            DueDate = new ValueDisplayViewModel(LabelService.Instance.labelDueDate(), item.TargetDate.ToString("MMM d yyyy"));
            ProgressPicker = new ValuePickerViewModel("Progress", item.ProgressLabel, 0, false, GetCommand(PickProgress));
        }

        public ValueDisplayViewModel Name { get; private set; }
        public ValueDisplayViewModel Description { get; private set; }
        public ValueDisplayViewModel DueDate { get; private set; }
        public ValuePickerViewModel ProgressPicker { get; private set; }

        /// <summary>
        /// The choices are the ACTION_ITEMS_PROGRESS values of the data dictionary; a pick sets the
        /// picker's ValueId to the chosen value's id.
        /// </summary>
        private async Task PickProgress()
        {
            var vm = new SimpleItemSelectViewModel("DDValue", ProgressPicker.Value, ProgressPicker.Label, "ACTION_ITEMS_PROGRESS",
                action: (selected) => { ProgressPicker.Value = selected?.DisplayValue; ProgressPicker.ValueId = selected?.Id ?? 0; });
            await NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", vm, NavigationDelegate);
        }

        /// <summary>
        /// A picked progress other than the stored one is saved on the user's assignee row as
        /// changed; the list and the menu's unsynced count are refreshed and the page closes.
        /// </summary>
        private async Task Save()
        {
            var contactId = LoginService.Instance.CurrentAccount?.ContactId;
            using (var ddValueDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            using (var assigneeDb = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
            {
                var code = ProgressPicker.ValueId != 0 ? ddValueDb.SelectById(ProgressPicker.ValueId)?.Code : null;
                var assignee = assigneeDb.SelectByActionItemId(item.Id).FirstOrDefault(a => a.ContactID == contactId);
                if (code != null && assignee != null && code != assignee.Progress)
                {
                    assignee.Progress = code;
                    assignee.Changed = true;
                    assigneeDb.Save(assignee);
                }
            }

            var list = ViewModelLocator.Instance.Get<ActionItemsListViewModel>();
            if (list != null)
            {
                await list.Refresh();
            }
            ViewModelLocator.Instance.Get<MainViewModel>()?.UpdateTotalSyncCount();
            await NavigationDelegate.PopModalAsync(true);
        }
    }
}
