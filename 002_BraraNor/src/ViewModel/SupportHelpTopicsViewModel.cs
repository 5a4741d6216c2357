/*
 * Builds the list of help topics and lets the view open the detail page for the one chosen. Titles
 * come from LabelService, with built-in fallbacks when a label is empty. The incidents topic is
 * added only when incidents are enabled in the zone settings. The view has to set SelectedItem
 * before calling ShowHelpDetail.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BraraNor.Services;

namespace BraraNor.ViewModel
{
    public class SupportHelpTopicsModel
    {
        public string topicTitle { get; set; }
        public TopicType topicType { get; set; }

        public static ObservableCollection<SupportHelpTopicsModel> GetSupportHelpTopics()
        {
            var topics = new ObservableCollection<SupportHelpTopicsModel>();
            // An empty label falls back to the built-in text; for example, "" gives "Inspection".
            var inspectionLabel = (LabelService.Instance.LabelInspection().Length > 0) ?
                LabelService.Instance.LabelInspection() : "Inspection";
            topics.Add(new SupportHelpTopicsModel { topicTitle = "Sync", topicType = TopicType.SYNC });

            topics.Add(new SupportHelpTopicsModel { topicTitle = inspectionLabel, topicType = TopicType.INSPECTIONS });

            var openIssueText = LabelService.Instance.LabelOpenIssuesHeader();
            var openIssueLabel = openIssueText.Length > 0 ? openIssueText : "Open Issues";
            topics.Add(new SupportHelpTopicsModel { topicTitle = openIssueLabel, topicType = TopicType.OPEN_ISSUES });

            // The incidents title has no fallback and is used exactly as LabelService returns it.
            if (Utility.ZoneSettings.Instance.IsIncidentEnabled)
            {
                var incidentsText = LabelService.Instance.LabelIncident(true);
                topics.Add(new SupportHelpTopicsModel { topicTitle = incidentsText, topicType = TopicType.INCIDENTS });
            }

            return topics;
        }
        public SupportHelpTopicsModel()  { }
    }

    public class SupportHelpTopicsViewModel : BaseViewModel
    {
        /// <summary>
        /// Private backing store for SupportHelpTopics, which the constructor fills once.
        /// </summary>
        ObservableCollection<SupportHelpTopicsModel> supportHelpTopics { get; set; }

        public SupportHelpTopicsViewModel()
        {
            SupportHelpTopics = SupportHelpTopicsModel.GetSupportHelpTopics();
            Title = "Help Topics";
        }

        public ObservableCollection<SupportHelpTopicsModel> SupportHelpTopics {
            get => supportHelpTopics;
            set {
                supportHelpTopics = value;
                NotifyPropertyChanged(nameof(SupportHelpTopics));
            }
        }

        SupportHelpTopicsModel _SelectedItem;
        /// <summary>
        /// Setting SelectedItem raises no change notification.
        /// </summary>
        public SupportHelpTopicsModel SelectedItem {
            get => _SelectedItem;
            set { 
                _SelectedItem = value; 
            }
        }

        /// <summary>
        /// Pushes a detail page built from the current SelectedItem.
        /// </summary>
        public async Task ShowHelpDetail()
        {
            await NavigationDelegate.PushAsync("BraraNor.View.SupportHelpDetailPage",
                    new SupportHelpDetailViewModel(SelectedItem));
        }
    }
}
