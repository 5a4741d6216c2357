/*
 * Open issues grouped by inspection, with a helper that counts observations across all
 * inspections.
 */
namespace BraraNor.ServiceModel
{
    public class OpenIssueFetchResponse : BaseWebServiceResponse
    {
        public OpenIssueInspection[] results { get; set; }

        /// <summary>
        /// Adds up the observations lengths. A null results array, or a null observations array,
        /// counts as zero, so inspections holding 3 and null observations give 3.
        /// </summary>
        public int TotalIssues()
        {
            var total = 0;
            if (results != null)
            {
                foreach (var inspection in results)
                {
                    if (inspection.observations != null)
                        total = total + inspection.observations.Length;
                }
            }

            return total;
        }
    }
}
