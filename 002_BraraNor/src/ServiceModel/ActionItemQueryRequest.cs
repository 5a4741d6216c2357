/*
 * Extends QueryRequest with action item search criteria, which the constructor creates non-null so
 * callers can set filter fields on it directly.
 */
namespace BraraNor.ServiceModel
{
    public class ActionItemQueryRequest : QueryRequest
    {
        public ActionItemQueryRequest()
        {
            actionItemSearchCriteria = new ActionItemSearchCriteria();
        }

        public ActionItemSearchCriteria actionItemSearchCriteria { get; set; }
    }
}
