/*
 * Lists the saved entries for one form type in groups and routes a tap either to a new entry or to
 * reopening a saved one. The constructor fills CollectListItems from the files in formFolder and
 * subscribes OnLogout to the dispatcher's LogoutEvent. PopulateListItems runs again whenever
 * OnLogout or OnCollectionChanged fires. Subclasses handle starting an entry, dispatching and
 * disposal.
 */
using BraraNor.Delegates;
using BraraNor.Events;
using BraraNor.Logging;
using BraraNor.Services.Abstraction;
using BraraNor.Strings.enUS;
using BraraNor.ViewModel.ListItems;
using BraraNor.ViewModel.ListItems.Abstraction;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BraraNor.ViewModel
{
    public abstract class CollectHomeViewModel : BaseViewModel, IDisposable
    {
        private readonly string formFolder;

        public abstract void Dispose();
        protected abstract void CallDispatcher();
        protected abstract Task StartCollectAsync(CollectListItemViewModel existingForm = null);

        protected CollectHomeViewModel(IServiceLocator serviceLocator, INavigationDelegate navigationDelegate, string title, string formFolder)
             : base(serviceLocator, navigationDelegate)
        {
            Title = title;
            this.formFolder = formFolder;
            CollectListItems = new ObservableCollection<ListItemGroup<IListViewItemViewModel>>();
            PopulateListItems(CollectListItems);
            DispatcherService.Instance.LogoutEvent += OnLogout;
        }

        public ObservableCollection<ListItemGroup<IListViewItemViewModel>> CollectListItems { get; set; }

        /// <summary>
        /// The expression body calls GetCommand on every read, so each access returns a new
        /// command.
        /// </summary>
        public ICommand DeleteFormCommand => base.GetCommand<CollectListItemViewModel>(DeleteCollectFormAsync);

        public async Task SelectItemAsync(IListViewItemViewModel listItem)
        {
            switch (listItem.ItemType)
            {
                // Item types are matched by string; any other ItemType throws
                // NotSupportedException.
                case "StartNewForm":
                    await StartCollectAsync();
                    break;
                case "CollectItemType":
                    await StartCollectAsync((CollectListItemViewModel)listItem);
                    break;
                default:
                    throw new NotSupportedException($"{listItem.ItemType} is not supported here.");
            }
        }

        /// <summary>
        /// Deletes the file and calls CallDispatcher but does not rebuild the list itself; the list
        /// changes only when PopulateListItems runs again.
        /// </summary>
        private async Task DeleteCollectFormAsync(CollectListItemViewModel listItem)
        {
            await Log.Instance.Write($"Deleting Collect form from {formFolder}...");
            Sl.Get<IStorageService>(forceNewInstance: false).DeleteFile(
                folder: formFolder,
                fileName: listItem.FileName);

            CallDispatcher();
        }

        private void PopulateListItems(ObservableCollection<ListItemGroup<IListViewItemViewModel>> groupedListItems)
        {
            // Clearing and refilling the same collection updates bindings through
            // ObservableCollection's change events; the CollectListItems setter raises no
            // notification.
            groupedListItems.Clear();
            var files = Sl.Get<IStorageService>(forceNewInstance: false)
                .GetFilesFromDirectory(formFolder);

            var newFormItemsGroup = new ListItemGroup<IListViewItemViewModel>(LabelCodes.AddNew);
            newFormItemsGroup.Add(new StartCollectListItemViewModel(Title));

            var listItems = files.Select(f => new CollectListItemViewModel(f)).ToList();
            var unsynchedJhaListItemsGroup = new ListItemGroup<IListViewItemViewModel>(
                name: LabelCodes.UnsynchedJhaHeader,
                listItems: listItems);

            groupedListItems.Add(newFormItemsGroup);
            // The add-new group is always present with its single item; the saved-files group is
            // added only when at least one file exists.
            if (unsynchedJhaListItemsGroup.Count > 0)
                groupedListItems.Add(unsynchedJhaListItemsGroup);
        }

        protected void OnLogout(object sender, EventArgs e)
            => PopulateListItems(CollectListItems);

        protected void OnCollectionChanged(object sender, EventArgs e)
            => PopulateListItems(CollectListItems);
    }
}
