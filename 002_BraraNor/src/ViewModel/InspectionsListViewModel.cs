using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.ViewModel.ListItems;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The inspections home: the inspections kept on the device, newest first.
    /// </summary>
    public class InspectionsListViewModel : BaseViewModel
    {
        public ObservableCollection<InspectionsListItemViewModel> Inspections { get; } = new ObservableCollection<InspectionsListItemViewModel>();

        public string PageTitle => LabelService.Instance.LabelInspectionsTab();

        public bool NoInspections => Inspections.Count == 0;

        public string NoInspectionText => "No " + LabelService.Instance.LabelInspectionsTab();

        public string AddInspectionText => "New " + LabelService.Instance.LabelInspection();

        /// <summary>
        /// Reads the list again from the database, with each row's observation counts.
        /// </summary>
        public async Task ReloadScreen()
        {
            Inspection[] inspections;
            using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                inspections = db.SelectAll().OrderByDescending(i => i.DateTime).ToArray();
            }

            Inspections.Clear();
            foreach (var inspection in inspections)
            {
                var item = new InspectionsListItemViewModel { Id = inspection.Id };
                await item.Refresh();
                Inspections.Add(item);
            }
            NotifyPropertyChanged("NoInspections");
        }

        /// <summary>
        /// Opens the saved observation again; the checklist issue joins it to its page.
        /// </summary>
        public Task ContinueObservation(ObservationState state)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts an inspection for a scanned QR category group; the inspections issue joins it to
        /// the new-inspection page.
        /// </summary>
        public Task doAddInspection(int qrCodeGroupId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens a listed inspection; the checklist issue joins it to its page.
        /// </summary>
        public Task ContinueInspection(InspectionsListItemViewModel item)
        {
            return Task.CompletedTask;
        }
    }
}
