/*
 * Dashboard reply giving an inspector's integer ID and the monthly and weekly counts for each
 * inspection type.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionDashboardResponse : BaseWebServiceResponse
    {
        public InspectionDashboardResponse()
        {
        }

        public int inspector { get; set; }
        public InspectionDashboardCount[] inspectorCount { get; set; }
    }
}
