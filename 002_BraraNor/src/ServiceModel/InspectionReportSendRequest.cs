/*
 * Request naming an entity by type and ID, together with the email addresses a report goes to.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class InspectionReportSendRequest
    {
        public InspectionReportSendRequest() { }

        public int id { get; set; }
        public String[] emailAddress { get; set; }
        public String entityType { get; set; }
    }
}
