/*
 * Filter values for an action item query; the assignee and creator filters take arrays of integer
 * IDs.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class ActionItemSearchCriteria
    {
        public ActionItemSearchCriteria() {  }

        public String status { get; set; }
        public int[] assignee { get; set; }
        public int[] createdBy { get; set; }
        /// <summary>
        /// The nullable target dates let either end of the date range be left unset, which a plain
        /// DateTime could not express.
        /// </summary>
        public DateTime? targetEndDate { get; set; }
        public DateTime? targetStartDate { get; set; }
        public String progress { get; set; }
        public String title { get; set; }
    }
}
