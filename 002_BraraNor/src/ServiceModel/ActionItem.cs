/*
 * Plain data carrier for one action item exchanged with the web service. Besides its own audit and
 * text fields, it holds an array of assignees, and each assignee carries its own progress value.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class ActionItem
    {
        public ActionItem() { }

        public Int32 id { get; set; }
        public Int32 createdByID { get; set; }
        public String createdByName { get; set; }
        public DateTime createDate { get; set; }
        public Int32 modifiedByID { get; set; }
        public DateTime modifyDate { get; set; }
        public String title { get; set; }
        public String description { get; set; }
        public String status { get; set; }
        public DateTime targetDate { get; set; }

        public ActionItemAssignee[] assignee { get; set; }
    }
}
