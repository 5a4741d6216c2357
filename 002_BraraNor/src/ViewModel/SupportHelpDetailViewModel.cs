/*
 * Loads a topic's help text from an HTML file embedded in the assembly and exposes it, with the
 * topic title, for a web view. The topic type chooses the resource name. An unmapped type or a
 * missing resource leaves HelpDetail null.
 */
using System.IO;

using System.Reflection;
using BraraNor.Interfaces;
using BraraNor.Services;
using BraraNor.Utility;
using Xamarin.Forms;

namespace BraraNor.ViewModel
{
    public class SupportHelpDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// The parameterless constructor leaves the title and the help content null.
        /// </summary>
        public SupportHelpDetailViewModel() { }

        string topicTitle;

        public string TopicTitle {
            get => topicTitle;
            set {
                topicTitle = value;
                NotifyPropertyChanged(nameof(TopicTitle));
            }

        }

        HtmlWebViewSource helpDetail;
        public HtmlWebViewSource HelpDetail {
            get => helpDetail;
            set {
                helpDetail = value;
                NotifyPropertyChanged(nameof(HelpDetail));
            }
        }

        public SupportHelpDetailViewModel(SupportHelpTopicsModel topic)
        {
            TopicTitle = topic.topicTitle;
            var htmlSource = new HtmlWebViewSource();
            var assembly = typeof(SupportHelpDetailViewModel).GetTypeInfo().Assembly;
            Stream stream = null;
            // Each of the four listed topic types maps to one embedded resource name. Any other
            // type gives an empty name, so no lookup is made.
            var fileName = topic.topicType == TopicType.SYNC ? "BraraNor.Help_Topics_Sync.htm" :
                        topic.topicType == TopicType.INSPECTIONS ? "BraraNor.Help_Topics_Inspections.htm" :
                        topic.topicType == TopicType.OPEN_ISSUES ? "BraraNor.Help_Topics_Issues.htm" :
                        topic.topicType == TopicType.INCIDENTS ? "BraraNor.Help_Topics_Incidents.htm" :
                    string.Empty;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                stream = assembly.GetManifestResourceStream(fileName);
                if (stream != null)
                {
                    // Disposing the reader also closes the resource stream.
                    using (var reader = new StreamReader(stream))
                    {
                        htmlSource.Html = reader.ReadToEnd();
                        HelpDetail = htmlSource;
                    }
                }
            }

            // The page title copies the topic title set above.
            Title = TopicTitle;
        }
    }
}
