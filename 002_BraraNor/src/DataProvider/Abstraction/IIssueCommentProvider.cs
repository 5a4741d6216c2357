/*
 * Defines data access for issue comments, adding a lookup of all comments for one issue id,
 * returned as an array.
 */
using BraraNor.Model;
using System;

namespace BraraNor.DataProvider.Abstraction
{
    public interface IIssueCommentProvider : IBaseProvider<IssueComment>, IDisposable
    {
        IssueComment[] SelectCommentsByIssueId(int issueId);
    }
}
