/*
 * Project with title, region, ids of inspectors and of observable companies and contacts, and
 * segments typed as Model.Segment rather than ServiceModel.Segment.
 */
using BraraNor.Model;

namespace BraraNor.ServiceModel
{
    public class Project
    {
        public int id { get; set; }
        public string title { get; set; }
        public string region { get; set; }
        public int[] inspectorIDs { get; set; }
        public int[] observableCompanyIDs { get; set; }
        public int[] observableContactIDs { get; set; }
        public Model.Segment[] segments { get; set; }
    }
}
