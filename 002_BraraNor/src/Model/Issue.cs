using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// A local copy of one open issue (an unsafe observation the server still holds open), with the
    /// correction the user may have entered offline. IsModified marks a change not yet sent.
    /// </summary>
    public class Issue : Model
    {
        /// <summary>
        /// The server's id of the issue.
        /// </summary>
        public int Id { get; set; }

        public string ProjectTitle { get; set; }
        public string SegmentName { get; set; }
        public string ContractorName { get; set; }
        public string ContactName { get; set; }
        public string CategoryLabel { get; set; }
        public string SubCategoryLabel { get; set; }
        public string SeverityCode { get; set; }

        /// <summary>
        /// The severity's label, as shown and filtered on.
        /// </summary>
        public string SeverityValue { get; set; }
        public string Comments { get; set; }
        public DateTime InspectionDate { get; set; }
        public string InspectorName { get; set; }
        public string[] SecondaryInspectorName { get; set; }

        /// <summary>
        /// The labels of the antecedents (comma separated), the required action and the assignee, as shown.
        /// </summary>
        public string AntecedentValue { get; set; }
        public string ActionRequiredValue { get; set; }
        public string AssignedToValue { get; set; }
        public string AssignedToContactName { get; set; }
        public DateTime? DueDate { get; set; }
        public string RecommendationComments { get; set; }

        /// <summary>
        /// The custom values as shown, by their field's name, e.g. "Workers exposed" = "4".
        /// </summary>
        public Dictionary<string, string> CustomValues { get; set; }

        public bool IsCorrected { get; set; }
        public bool IsModified { get; set; }
        public string ActionTakenCode { get; set; }
        public string CorrectedByCode { get; set; }
        public int? CorrectedByContactId { get; set; }
        public DateTime? ActionCompletedDate { get; set; }

        /// <summary>
        /// Comments written on this device, sent with the next update.
        /// </summary>
        public string NewComments { get; set; }

        [XmlIgnore, JsonIgnore]
        public Contact CorrectedByContact
        {
            get
            {
                if (!CorrectedByContactId.HasValue)
                {
                    return null;
                }

                using (var db = ServiceLocator.Current.Get<IContactProvider>(true))
                {
                    return db.SelectById(CorrectedByContactId.Value);
                }
            }
        }
    }
}
