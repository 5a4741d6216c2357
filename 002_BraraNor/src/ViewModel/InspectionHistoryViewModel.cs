using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;
using BraraNor.Strings.enUS;
using BraraNor.Utility;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// The user's inspection counts as the last sync downloaded them: per inspection type, this
    /// week and this month.
    /// </summary>
    public class InspectionHistoryViewModel : TitleBarViewModel
    {
        public InspectionHistoryViewModel()
        {
            Title = "Inspection History";
            CancelText = LabelCodes.Close;
            SubmitText = null;
            var items = new List<KeyValuePair<string, int>>();
            using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
            {
                foreach (var count in Counts())
                {
                    var typeName = typeDb.SelectByCode(count.InspectionType)?.label ?? count.InspectionType;
                    items.Add(new KeyValuePair<string, int>(typeName + " " + LabelService.Instance.LabelInspectionsTab() + " this week", count.WeeklyCount));
                    items.Add(new KeyValuePair<string, int>(typeName + " " + LabelService.Instance.LabelInspectionsTab() + " this month", count.MonthlyCount));
                }
            }
            Items = items;
        }

        public List<KeyValuePair<string, int>> Items { get; }

        /// <summary>
        /// The downloaded counts; none before the first sync that fetched them.
        /// </summary>
        public static InspectionDashboardV2[] Counts()
        {
            using (var db = ServiceLocator.Current.Get<IInspectionDashboardProviderV2>(true))
            {
                return db.SelectAll().ToArray();
            }
        }

        /// <summary>
        /// The inspections counted over the zone's dashboard time span: the month (code 2), else the week.
        /// </summary>
        public static int CountForTimeSpan(InspectionDashboardV2[] counts)
        {
            return ZoneSettings.Instance.InspectionDashboardTimeSpanCode == 2 ? counts.Sum(c => c.MonthlyCount) : counts.Sum(c => c.WeeklyCount);
        }

        protected override async Task DiscardChanges()
        {
            await NavigationDelegate.PopPopupAsync();
        }
    }
}
