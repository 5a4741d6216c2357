using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The action items downloaded for the user, soonest due first.
    /// </summary>
    public class ActionItemsListViewModel : BaseViewModel
    {
        private bool loaded;

        public ActionItemsListViewModel()
        {
            Title = LabelService.Instance.GetLabel("ActionItem.menuTitle");
            // A push about a new action item refreshes the live list; a sync downloads the list again.
            ViewModelLocator.Instance.Register<ActionItemsListViewModel>(this);
            DispatcherService.Instance.SyncEvent += async (sender, e) => await Refresh();
        }

        public ObservableCollection<ActionItemViewModel> Items { get; } = new ObservableCollection<ActionItemViewModel>();

        public bool Loaded
        {
            get { return loaded; }
            set
            {
                loaded = value;
                NotifyPropertyChanged("Loaded");
            }
        }

        public string NoItemsText => "No " + Title;

        /// <summary>
        /// Reads the action items again from the database.
        /// </summary>
        public Task Refresh()
        {
            using (var db = ServiceLocator.Current.Get<IActionItemProvider>(true))
            {
                Items.Clear();
                foreach (var item in db.SelectAll().OrderBy(a => a.TargetDate))
                {
                    Items.Add(new ActionItemViewModel(item));
                }
            }
            // The list's visibility is bound to Items through a converter, so it is raised again.
            NotifyPropertyChanged("Items");
            Loaded = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens an action item's detail page, where the user sets their progress.
        /// </summary>
        public Task Select(ActionItemViewModel item)
        {
            return NavigationDelegate.PushModalAsync("BraraNor.View.ActionItemDetailPage", new ActionItemDetailViewModel(item));
        }
    }
}
