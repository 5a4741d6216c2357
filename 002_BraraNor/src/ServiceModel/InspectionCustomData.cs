/*
 * Abstract base for typed inspection custom values, all sharing a field code.
 */
namespace BraraNor.ServiceModel
{
    public abstract class InspectionCustomData
    {
        protected InspectionCustomData() { }

        public string code { get; set; }
    }
}
