/*
 * Holds the checklist item view models of one category group and raises its own change
 * notifications for group-level state. That state is the empty-group flag, the accordion image and
 * the safe and unsafe totals. RefreshTotals reads observations from the shared CheckListViewModel
 * and keeps only those matching the optional contact and contractor ids. It then writes the group
 * totals and each item's counts and edit visibility. In Observation mode, observations belong to
 * the group by parent category id; in other modes they belong by the subcategory ids of the
 * CategoryGroup with this ID.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Utility;

namespace BraraNor.ViewModel
{
    public class CheckListGroup : ObservableRangeCollection<CheckListItemViewModel>, INotifyPropertyChanged
    {
        private bool _NoItemVisible = false;
        private string _AccordianImage = null;

        private int _TotalSafeCount = 0;
        private int _TotalUnSafeCount = 0;

        public CheckListGroup(int id, bool interactionEnabled, int totalSafeCount=0, int totalUnsafeCount=0)
        {
            ID = id;
            InteractionEnabled = interactionEnabled;
            _TotalSafeCount = totalSafeCount;
            _TotalUnSafeCount = totalUnsafeCount;
            // For example, an ID of 7 gives "ChecklistGroup7".
            QaIdentifier = "ChecklistGroup" + ID.ToString();
        }

        #region Properties

        public string Name { get; set; }

        public string ShortName { get; private set; }

        public int ID { get; private set; }

        public bool InteractionEnabled { get; private set; }

        public string QaIdentifier { get; set; }

        public bool NoItemVisible
        {
            get { return _NoItemVisible; }
            set
            {
                _NoItemVisible = value;
                NotifyPropertyChanged();
            }
        }

        public string AccordianImage
        {
            get { return _AccordianImage; }
            set
            {
                _AccordianImage = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The setter also raises TotalSafeAndUnsafeCount, because that text is computed from this
        /// value and bound views would otherwise show stale totals.
        /// </summary>
        public int TotalSafeCount { get { return _TotalSafeCount; } set {
                _TotalSafeCount = value; NotifyPropertyChanged(); NotifyPropertyChanged("TotalSafeAndUnsafeCount");
            } }

        public int TotalUnSafeCount { get { return _TotalUnSafeCount; }
            set { _TotalUnSafeCount = value; NotifyPropertyChanged("TotalUnSafeCount"); NotifyPropertyChanged("TotalSafeAndUnsafeCount"); } }

        /// <summary>
        /// With safe 3 and unsafe 0 this yields "(3,0)"; when neither count is above zero it yields
        /// an empty string.
        /// </summary>
        public string TotalSafeAndUnsafeCount
        {
            get
            {
                if (TotalSafeCount > 0 || TotalUnSafeCount > 0)
                {
                    return string.Format("({0},{1})", TotalSafeCount, TotalUnSafeCount);
                }
                else
                    return "";
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called with no argument, CallerMemberName fills in the calling property's name.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null contact or contractor id leaves observations unfiltered on that field.
        /// </summary>
        public void RefreshTotals(ChecklistMode mode, int? observedContactId, int? observedContractorId)
        {
            var checklistVm = ViewModelLocator.Instance.Get<CheckListViewModel>();
            ChecklistObservationViewModel[] observations = null;
            if (mode == ChecklistMode.Observation)
            {
                observations = checklistVm.Observations.Where(arg =>
                    arg.ParentCategoryId == ID &&
                    ((!observedContactId.HasValue || arg.ContactId == observedContactId) &&
                     (!observedContractorId.HasValue || arg.CompanyId == observedContractorId))).ToArray();
            }
            else
            {
                // The provider is disposed when the using block ends, so the category group lookup
                // must happen inside it.
                using (var categoryGroupProvider = ServiceLocator.Current.Get<ICategoryGroupProvider>(true))
                {
                    CategoryGroup categoryGroup = categoryGroupProvider.SelectById(ID);
                    // Join emits one row per matching pair, so a subcategory id listed twice in
                    // CategoryIds would count its observations twice. Each match is copied into a
                    // new ChecklistObservationViewModel.
                    observations = checklistVm.Observations.Join(categoryGroup.CategoryIds, o => o.SubCategoryId, cg => cg,
                        (o, cg) => new {o, cg})
                        .Where(a => ((!observedContactId.HasValue || a.o.ContactId == observedContactId)) &&
                                    (!observedContractorId.HasValue || a.o.CompanyId == observedContractorId))
                        .Select(a => new ChecklistObservationViewModel(a.o.ObservationId, a.o.ParentCategoryId,
                            a.o.SubCategoryId, a.o.ContactId, a.o.CompanyId, a.o.Count, a.o.Safe)).ToArray();
                }
            }

            // Assigning through the setters raises change notifications. An empty observation set
            // gives zero for both totals.
            TotalSafeCount =
                   observations.Where(arg => arg.Safe)
                        .Sum(arg => arg.Count);
            TotalUnSafeCount =
                    observations.Where(arg => !arg.Safe)
                        .Sum(arg => arg.Count);

            // Each item takes the observations whose SubCategoryId equals its Id. For example,
            // matches of 2 safe and 1 unsafe give SafeCount 2, UnSafeCount 1 and EditVisible true.
            foreach (var checklistItem in this)
            {
                var subCategoryObservations = observations.Where(arg => arg.SubCategoryId == checklistItem.Id).ToArray();
                checklistItem.SafeCount = subCategoryObservations.Where(arg => arg.Safe).Sum(arg => arg.Count);
                checklistItem.UnSafeCount = subCategoryObservations.Where(arg => arg.Safe == false).Sum(arg => arg.Count);
                checklistItem.EditVisible = checklistItem.SafeCount > 0 || checklistItem.UnSafeCount > 0;
            }
        }

        #endregion
    }
}
