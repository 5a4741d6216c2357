/*
 * Lex.Db provider for IssueComment records, indexed by IssueIdFK so that the comments of one issue
 * can be fetched through the index.
 */
using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    public class IssueCommentProvider : BaseProvider<IssueComment>, IIssueCommentProvider
    {
        private readonly string idxIssueComment_IssueId = "idxIssueComment_IssueId";

        public IssueCommentProvider()
        {
            LexInstance.Map<IssueComment>().Automap(i => i.Id, true);
            LexInstance.Map<IssueComment>().WithIndex(idxIssueComment_IssueId, i => i.IssueIdFK);
            LexInstance.Initialize();
        }

        /// <summary>
        /// Returns an empty array when the issue has no comments.
        /// </summary>
        public IssueComment[] SelectCommentsByIssueId(int issueId)
        {
            return Table.IndexQueryByKey<int>(idxIssueComment_IssueId, issueId).ToList().ToArray();
        }
    }
}
