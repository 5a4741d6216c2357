using System;
using System.Xml.Serialization;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// An action item assigned to the signed-in user, as downloaded; the Id is the server's.
    /// </summary>
    public class ActionItem : Model
    {
        public int Id { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedByName { get; set; }
        public string Status { get; set; }
        public DateTime TargetDate { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The assignees and their progress, read from their own table on each access.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public ActionItemAssignee[] Assignees
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IActionItemAssigneeProvider>(true))
                {
                    return db.SelectByActionItemId(Id);
                }
            }
        }
    }
}
