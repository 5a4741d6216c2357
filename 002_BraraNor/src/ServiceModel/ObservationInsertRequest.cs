/*
 * Request wrapping an array of ObservationData entries.
 */
namespace BraraNor.ServiceModel
{
    public class ObservationInsertRequest
    {
        public ObservationData[] observation { get; set; }
    }
}
