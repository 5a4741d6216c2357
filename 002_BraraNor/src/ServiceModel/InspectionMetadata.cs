/*
 * Describes one inspection field: its data type, an optional lookup category, an optional tab
 * order, and whether it is required.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionMetadata
    {
        public string code { get; set; }
        public string dataType { get; set; }
        public string lookupCategoryCode { get; set; }
        public int? tabOrder { get; set; }
        public bool isRequired { get; set; }
    }
}
