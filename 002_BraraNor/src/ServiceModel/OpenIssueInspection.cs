/*
 * Inspection with open issues: the project, the primary inspector by name and id, secondary
 * inspectors as names only, the date and its observations.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class OpenIssueInspection
    {
        public int id { get; set; }
        public int projectID { get; set; }
        public string projectTitle { get; set; }
        public string inspector { get; set; }
        public int inspectorID { get; set; }
        public string[] secondaryInspectors	{ get; set; }
        public DateTime inspectionDate { get; set; }

        public OpenIssueObservation[] observations { get; set; }
    }
}
