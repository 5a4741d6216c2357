/*
 * Service response returning the category groups under the JSON name qrCodes.
 */
namespace BraraNor.ServiceModel
{
    public class CategoryGroupResponse : BaseWebServiceResponse
    {
        public CategoryGroup[] qrCodes { get; set; }
    }
}
