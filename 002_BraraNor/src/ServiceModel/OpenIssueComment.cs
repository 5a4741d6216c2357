/*
 * One comment entry with its author's contact name and creation time.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class OpenIssueComment
    {
        public string contactName { get; set; }
        public DateTime createDate { get; set; }
        public string comments { get; set; }
    }
}
