/*
 * Data carrier for one person assigned to an action item, holding that person's progress as text.
 */
namespace BraraNor.ServiceModel
{
    public class ActionItemAssignee
    {
        public ActionItemAssignee() { }

        public int contactID { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string progress { get; set; }
    }
}
