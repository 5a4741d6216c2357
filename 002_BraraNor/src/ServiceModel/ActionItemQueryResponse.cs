/*
 * Paged query result with total, page and returned counts, the action items found, and the shared
 * status fields.
 */
namespace BraraNor.ServiceModel
{
    public class ActionItemQueryResponse : BaseWebServiceResponse
    {
        public int totalCount { get; set; }
        public int totalPages { get; set; }
        public int resultCount { get; set; }

        public ActionItem[] actionItem { get; set; }
    }
}
