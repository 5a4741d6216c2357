/*
 * List row for an inspection, showing its project, date, inspectors and the counts of safe and
 * unsafe observations. The constructor fills the row from an Inspection plus counts given by the
 * caller. Refresh reloads the inspection by Id and recomputes the counts from the observation
 * provider. It then raises notification for every shown property, because the properties
 * themselves are plain auto-properties. The secondary-inspector text and its visibility are
 * derived on read from the names array.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.DataProvider.Abstraction;
using BraraNor.DataProvider.ResultSets;
using PhotoEntityType = BraraNor.Model.Photo.PhotoEntityType;

namespace BraraNor.ViewModel.ListItems
{
	public class InspectionsListItemViewModel : BaseViewModel
	{
		/// <summary>
		/// Filled only by InitFromInspection. The parameterless constructor leaves it null.
		/// </summary>
		private string[] SecondaryInspectorNames;

		public InspectionsListItemViewModel()
		{
		}

        /// <summary>
        /// The counts are taken as given. The observation provider is not queried here.
        /// </summary>
        public InspectionsListItemViewModel(Inspection inspection, int safeCount = 0, int unsafeCount = 0)
        {
            InitFromInspection(inspection);
            SafeCount = safeCount;
            UnsafeCount = unsafeCount;
        }

        /// <summary>
        /// Requires inspection.Inspector and inspection.SecondaryInspectors to be non-null, since
        /// both are dereferenced. A null Project gives an empty title instead.
        /// </summary>
        private void InitFromInspection(Inspection inspection)
        {
            this.Id = inspection.Id;
            this.ProjectTitle = inspection.Project != null ? inspection.Project.title : string.Empty;
            this.InspectionDate = inspection.DateTime;
            this.InspectorName = inspection.Inspector.FullName;
            this.SecondaryInspectorNames = inspection.SecondaryInspectors.Select(c => c.FullName).ToArray();
        }

        /// <summary>
        /// Runs its database calls synchronously and contains no await. If the inspection is no
        /// longer found, the old values stay but the notifications are still raised.
        /// </summary>
        public async Task Refresh()
		{
            Inspection inspection = null;

            using (var db = ServiceLocator.Current.Get<IInspectionProvider>(true))
            {
                inspection = db.SelectById(this.Id);
			}

			if (inspection != null)
			{
				InitFromInspection(inspection);

				ObservationIsSafeAndCount[] counts;
                using (var db = ServiceLocator.Current.Get<IObservationProvider>(true))
                {
                    counts = db.SelectInspectionObservationCounts(inspection.Id);
				}
                
				// Rows are summed by their Safe flag. Rows (safe, 3), (safe, 2) and (unsafe, 1)
				// give SafeCount 5 and UnsafeCount 1.
				this.SafeCount = (counts.Length > 0) ? counts.Where(r => r.Safe).Sum(r => r.Count) : 0;
				this.UnsafeCount = (counts.Length > 0) ? counts.Where(r => !r.Safe).Sum(r => r.Count) : 0;
			}

			this.NotifyPropertyChanged("ProjectTitle");
			this.NotifyPropertyChanged("InspectionDate");
			this.NotifyPropertyChanged("InspectorName");
			this.NotifyPropertyChanged("SecondaryInspectorNamesCommaSeparated");
			this.NotifyPropertyChanged("IsSecondaryInspectorVisible");
			this.NotifyPropertyChanged("SafeCount");
			this.NotifyPropertyChanged("UnsafeCount");
        }

		public int Id { get; set; }

		public string ProjectTitle { get; set; }
	
		public DateTime InspectionDate { get; set; }
		
		public string InspectorName { get; set; }

		public string SecondaryInspectorNamesCommaSeparated => string.Join(", ", SecondaryInspectorNames); 	
		
		public int UnsafeCount { get; set; }
		
		public int SafeCount { get; set; }

		public bool IsSecondaryInspectorVisible
		{
			get
			{
				// Depends on the joined text, not on the number of names. One empty name joins to
				// "" and the label stays hidden.
				if (SecondaryInspectorNamesCommaSeparated.Length > 0) return true;
				return false;
			}
		}
	}
}
