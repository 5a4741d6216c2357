using System;
using System.Collections.Generic;

namespace BraraNor.ServiceModel
{
    /// <summary>
    /// An inspection as created (inactive) on the server, before its observations are uploaded.
    /// Ids are the server's: project, segment and the inspectors' contacts.
    /// </summary>
    public class InspectionData
    {
        public int projectID { get; set; }
        public int? projectSegmentID { get; set; }
        public DateTime inspectionDate { get; set; }
        public string comments { get; set; }
        public bool emailReport { get; set; }
        public string[] additionalEmailRecipients { get; set; }
        public string reviewedWith { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public List<Inspector> inspectors { get; set; }
        public List<InspectionCustomData> customData { get; set; }
    }
}
