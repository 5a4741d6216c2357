using System;
using System.Collections.Generic;

namespace BraraNor.ServiceModel
{
    /// <summary>
    /// One observation as uploaded into an inspection already created on the server. Ids are the
    /// server's; the unsafe members stay null for a safe observation, so PrepareJson leaves them out.
    /// </summary>
    public class ObservationData
    {
        public int inspectionID { get; set; }
        public int categoryID { get; set; }
        public bool safe { get; set; }
        public int count { get; set; }
        public string comments { get; set; }
        public int? projectSegmentID { get; set; }
        public List<ObservationCompany> companies { get; set; }

        public string severityCode { get; set; }
        public string[] antecedentCodes { get; set; }
        public string actionRequiredCode { get; set; }
        public string assignedToCode { get; set; }
        public int? assignedToContactID { get; set; }
        public DateTime? dueDate { get; set; }
        public string recommendationComments { get; set; }

        public bool? corrected { get; set; }
        public string correctedByCode { get; set; }
        public string actionTakenCode { get; set; }
        public int? correctedByContactID { get; set; }
        public DateTime? actionCompleteDate { get; set; }
        public List<Attachment> correctedImages { get; set; }

        public List<ObservationCustomData> customData { get; set; }
        public List<Attachment> attachments { get; set; }
    }
}
