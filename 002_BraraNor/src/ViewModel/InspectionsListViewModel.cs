using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Events;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Strings.enUS;
using BraraNor.Utility;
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

        public string AddNewInspectionTip => "Tap \"" + AddInspectionText + "\" to start one.";

        public InspectionsListViewModel()
        {
            AddInspection = GetCommand(() => OpenInspectionDetails(null));
            DeleteInspection = GetCommand<InspectionsListItemViewModel>(Delete);
            InspectionHistoryCommand = GetCommand(async () =>
                await NavigationDelegate.PushPopupAsync("BraraNor.View.InspectionHistoryPage", new InspectionHistoryViewModel()));
        }

        public ICommand AddInspection { get; }

        public ICommand DeleteInspection { get; }

        public ICommand InspectionHistoryCommand { get; }

        /// <summary>
        /// The user's inspections over the zone's dashboard time span, as the last sync fetched them.
        /// </summary>
        public int InspectionHistoryCount { get; private set; }

        public string InspectionHistoryText => ZoneSettings.Instance.InspectionDashboardTimeSpanCode == 2 ? "Inspections this month" : "Inspections this week";

        /// <summary>
        /// True while no inspection counts were downloaded (the data comes from a sync that did not
        /// fetch them): the header asks for a sync instead of showing a count.
        /// </summary>
        public bool IsOnSyncVersionVersion390 { get; private set; }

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

            var counts = InspectionHistoryViewModel.Counts();
            IsOnSyncVersionVersion390 = counts.Length == 0;
            InspectionHistoryCount = InspectionHistoryViewModel.CountForTimeSpan(counts);
            NotifyPropertyChanged("IsOnSyncVersionVersion390");
            NotifyPropertyChanged("InspectionHistoryCount");
        }

        /// <summary>
        /// Deletes the inspection with its observations and custom data, once the user confirms.
        /// </summary>
        private async Task Delete(InspectionsListItemViewModel item)
        {
            if (item == null || !await NavigationDelegate.ShowAlert(LabelCodes.Alert, LabelService.Instance.LabelDeleteWarning(), LabelCodes.Yes, LabelCodes.No))
            {
                return;
            }
            InspectionService.Instance.DeleteInspectionAndRelatedData(item.Id);
            Inspections.Remove(item);
            NotifyPropertyChanged("NoInspections");
            DispatcherService.Instance.OnInspectionListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the details of a new inspection, for a scanned QR category group when one is given.
        /// </summary>
        private Task OpenInspectionDetails(int? qrCodeGroupId)
        {
            return NavigationDelegate.PushAsync("BraraNor.View.InspectionDetailsPage", new InspectionDetailsViewModel(NavigationDelegate, null, qrCodeGroupId));
        }

        /// <summary>
        /// Opens the observation left unfinished again, over its inspection's checklist; its
        /// details page reads the values entered from the state.
        /// </summary>
        public async Task ContinueObservation(ObservationState state)
        {
            await NavigationDelegate.PushAsync("BraraNor.View.CheckListPage", new CheckListViewModel(state.InspectionId));
            await NavigationDelegate.PushModalAsync("BraraNor.View.ObservationDetailsPage", new ObservationDetailsViewModel(ServiceLocator.Current, state.InspectionId,
                state.Safe ? Enumerations.ObservationType.Safe : Enumerations.ObservationType.Unsafe, state.ObservationId, NavigationDelegate, null), true, false);
        }

        /// <summary>
        /// Starts a new inspection for a scanned QR category group.
        /// </summary>
        public Task doAddInspection(int qrCodeGroupId)
        {
            return OpenInspectionDetails(qrCodeGroupId);
        }

        /// <summary>
        /// Opens a listed inspection's checklist.
        /// </summary>
        public Task ContinueInspection(InspectionsListItemViewModel item)
        {
            return NavigationDelegate.PushAsync("BraraNor.View.CheckListPage", new CheckListViewModel(item.Id));
        }
    }
}
