namespace BraraNor.Model
{
    /// <summary>
    /// One contact's progress on an action item. Changed marks a progress edited on this device
    /// and not yet sent to the server.
    /// </summary>
    public class ActionItemAssignee : Model
    {
        public int Id { get; set; }
        public int ActionItemId { get; set; }
        public int ContactID { get; set; }

        /// <summary>
        /// A code of the ACTION_ITEMS_PROGRESS data dictionary category.
        /// </summary>
        public string Progress { get; set; }
        public bool Changed { get; set; }
    }
}
