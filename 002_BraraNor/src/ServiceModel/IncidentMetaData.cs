/*
 * Describes one incident field: whether it is required, its data type, an optional lookup category
 * and an optional tab position.
 */
namespace BraraNor.ServiceModel
{
    public class IncidentMetaData
    {
        public IncidentMetaData() { }

        public bool required { get; set; }
        public string code { get; set; }
        public string dataType { get; set; }
        public string lookupCategoryCode { get; set; }
        public int? tabOrder { get; set; }
    }
}
