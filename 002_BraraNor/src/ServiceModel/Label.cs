/*
 * Holds a code and its display label, tagged with an inspection type code.
 */
namespace BraraNor.ServiceModel
{
    public class Label
    {
        public string code { get; set; }
        public string label { get; set; }
        public string inspectionTypeCode { get; set; }
    }
}
