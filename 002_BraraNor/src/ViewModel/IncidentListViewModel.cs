using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Services;
using BraraNor.Strings.enUS;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The incidents kept on the device, newest first; a sync uploads and removes them.
    /// </summary>
    public class IncidentListViewModel : BaseViewModel
    {
        private IncidentListItemViewModel selectedIncident;

        public IncidentListViewModel()
        {
            Title = LabelService.Instance.LabelIncident(true);
            AddCommand = GetCommand(() => OpenDetails(0));
            DeleteCommand = GetCommand<IncidentListItemViewModel>(Delete);
            // Saving on the details page or a sync changes what is on the device.
            DispatcherService.Instance.IncidentListChangeEvent += (sender, e) => Refresh();
            DispatcherService.Instance.SyncEvent += (sender, e) => Refresh();
            Refresh();
        }

        public ObservableCollection<IncidentListItemViewModel> Items { get; } = new ObservableCollection<IncidentListItemViewModel>();

        public bool NoItems => Items.Count == 0;

        public string NoItemsText => "No " + LabelService.Instance.LabelIncident(true);

        public string NewIncidentText => "New " + LabelService.Instance.LabelIncident();

        public ICommand AddCommand { get; }

        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Tapping a row opens that incident's details; the selection is cleared at once.
        /// </summary>
        public IncidentListItemViewModel SelectedIncident
        {
            get { return selectedIncident; }
            set
            {
                selectedIncident = value;
                NotifyPropertyChanged("SelectedIncident");
                if (value != null)
                {
                    selectedIncident = null;
                    NotifyPropertyChanged("SelectedIncident");
                    OpenDetails(value.IncidentId);
                }
            }
        }

        /// <summary>
        /// Reads the incidents again from the database.
        /// </summary>
        public void Refresh()
        {
            using (var db = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                Items.Clear();
                foreach (var incident in db.SelectAll().OrderByDescending(i => i.IncidentDate))
                {
                    Items.Add(new IncidentListItemViewModel(incident));
                }
            }
            NotifyPropertyChanged("NoItems");
        }

        /// <summary>
        /// Deletes the incident with its photos and custom data, once the user confirms.
        /// </summary>
        private async Task Delete(IncidentListItemViewModel item)
        {
            if (item == null || !await NavigationDelegate.ShowAlert(LabelCodes.Alert, LabelService.Instance.LabelDeleteWarning(), LabelCodes.Yes, LabelCodes.No))
            {
                return;
            }
            using (var db = ServiceLocator.Current.Get<IIncidentProvider>(true))
            {
                db.DeleteIncidentWithAssociations(item.IncidentId);
            }
            DispatcherService.Instance.OnIncidentListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the details page of an incident, or of a new one when the id is 0.
        /// </summary>
        private Task OpenDetails(int incidentId)
        {
            return NavigationDelegate.PushAsync("BraraNor.View.IncidentDetailsPage", new IncidentDetailsViewModel(NavigationDelegate, incidentId == 0 ? (int?)null : incidentId));
        }
    }
}
