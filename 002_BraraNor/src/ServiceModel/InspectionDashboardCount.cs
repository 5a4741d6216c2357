/*
 * Monthly and weekly inspection counts for a single inspection type, as shown on the dashboard.
 */
namespace BraraNor.ServiceModel
{
    public class InspectionDashboardCount
    {
        public InspectionDashboardCount()
        {
        }

        public int monthlyInspectionCount { get; set; }
        public int weeklyInspectionCount { get; set; }
        public string inspectionType { get; set; }
    }
}
