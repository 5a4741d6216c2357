/*
 * Paging query of results per page, page number and id type, each defaulting to 0.
 */
namespace BraraNor.ServiceModel
{
    public class QueryRequest
    {
        public QueryRequest()
        {

        }
        public int resultsPerPage { get; set; }
        public int pageNumber { get; set; }
        public int idType { get; set; }
    }
}
