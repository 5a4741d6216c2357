/*
 * Request body that pairs one action item ID with an array of assignee progress entries.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class ActionItemProgressUpdateRequest
    {
        public ActionItemProgressUpdateRequest() { }

        public Int32 actionItemID { get; set; }
        public ActionItemAssignee[] assignee { get; set; }
    }
}
