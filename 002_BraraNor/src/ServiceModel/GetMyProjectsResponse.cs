/*
 * Service response carrying an array of project records as its results.
 */
namespace BraraNor.ServiceModel
{
    public class GetMyProjectsResponse : BaseWebServiceResponse
    {
        public Project[] results { get; set; }
    }
}
