/*
 * Pairs an inspector id with a type string. The only constructor requires both values.
 */
namespace BraraNor.ServiceModel
{
    public class Inspector
    {
        public int id { get; set; }
        public string type { get; set; }

        public Inspector(int inspectorId, string inspectorType)
        {
            id = inspectorId;
            type = inspectorType;
        }
    }
}
