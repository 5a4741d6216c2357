/*
 * Builds the end-of-inspection summary once, in the constructor, and the page then binds only to
 * fixed strings. It counts the inspection's observations. It also turns each inspection type
 * returned for the inspection into a group of one row, holding three labelled counts. All four
 * providers are opened together and disposed once those strings exist. Both commands pop to the
 * navigation root, and only SyncCommand then awaits the app-wide sync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BraraNor.DataProvider;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The summary shown when an inspection is finished: how many observations it has, and per
    /// inspection type its safe and unsafe observations and comments. Finish and Sync goes back to
    /// the inspections and starts a sync; Finish Later only goes back.
    /// </summary>
    public class InspectionQualityViewModel : BaseViewModel
    {
        public InspectionQualityViewModel(int inspectionId)
        {
            var labels = LabelService.Instance;
            Title = labels.LabelInspectionQualityTitle();
            // All four providers must stay open until the groups are built, because the count
            // methods take the category and unsafe-details providers as arguments.
            using (var observationDb = (ObservationProvider)ServiceLocator.Current.Get<IObservationProvider>(true))
            using (var categoryDb = (CategoryProvider)ServiceLocator.Current.Get<ICategoryProvider>(true))
            using (var unsafeDb = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
            using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            {
                int total = observationDb.SelectCountByInspectionId(inspectionId);
                // The noun follows the count: 1 gives "... 1 observation", while 0 or 2 give "...
                // observations".
                TotalObservationCount = $"{labels.LabelInspectionHas()} {total} {(total == 1 ? "observation" : "observations")}";
                // ToList runs the Select here, while the providers are still open; a deferred
                // query would run after they are disposed. The type's code picks the wording of
                // each label.
                ItemGroups = typeDb.SelectInspectionTypesByInspectionId(inspectionId, observationDb, categoryDb)
                    .Select(type => new InspectionQualityGroup(type.label)
                    {
                        new InspectionQualityItem(
                            $"{labels.LabelInspectionQualitySafeObservations(type.code)}: {observationDb.SelectSafeCount(categoryDb, unsafeDb, inspectionId, type.Id)}",
                            $"{labels.LabelInspectionQualityUnsafeObservations(type.code)}: {observationDb.SelectUnsafeCount(categoryDb, unsafeDb, inspectionId, type.Id)}",
                            $"{labels.LabelInspectionQualityComments(type.code)}: {observationDb.SelectCommentsCount(categoryDb, inspectionId, type.Id)}")
                    }).ToList();
            }
            // Navigation comes first, so the sync starts only once the page stack is back at its
            // root.
            SyncCommand = GetCommand(async () =>
            {
                await NavigationDelegate.PopToRoot();
                await App.CurrentApp.Sync();
            });
            FinishLaterCommand = GetCommand(async () => await NavigationDelegate.PopToRoot());
        }

        public string TotalObservationCount { get; }

        public List<InspectionQualityGroup> ItemGroups { get; }

        public string FinishAndSyncText => "Finish and Sync";

        public string FinishLaterText => "Finish Later";

        public ICommand SyncCommand { get; }

        public ICommand FinishLaterCommand { get; }
    }

    /// <summary>
    /// The summary of one inspection type (a group of one row).
    /// </summary>
    public class InspectionQualityGroup : List<InspectionQualityItem>
    {
        public InspectionQualityGroup(string inspectionTypeName)
        {
            InspectionTypeName = inspectionTypeName;
        }

        /// <summary>
        /// Shown as the group's header; the group's single item is the row beneath it.
        /// </summary>
        public string InspectionTypeName { get; }
    }

    public class InspectionQualityItem
    {
        public InspectionQualityItem(string safeObservationInfo, string unsafeObservationInfo, string commentInfo)
        {
            SafeObservationInfo = safeObservationInfo;
            UnsafeObservationInfo = unsafeObservationInfo;
            CommentInfo = commentInfo;
        }

        public string SafeObservationInfo { get; }

        public string UnsafeObservationInfo { get; }

        public string CommentInfo { get; }
    }
}
