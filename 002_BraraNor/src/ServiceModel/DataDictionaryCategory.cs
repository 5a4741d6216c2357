/*
 * Lookup category identified by an inspection type and a code, holding its selectable code and
 * label values.
 */
namespace BraraNor.ServiceModel
{
    public class DataDictionaryCategory
    {
        public DataDictionaryCategory() { }

        public string inspectionType { get; set; }
        public string code { get; set; }
        public DataDictionaryValue[] values { get; set; }
    }
}
