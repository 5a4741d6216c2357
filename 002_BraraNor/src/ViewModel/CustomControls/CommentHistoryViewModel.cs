/*
 * Loads an issue's comments once, in the constructor, through a provider taken from the service
 * locator and disposed right after the query. It then turns them into display items, newest first.
 * When the zone setting turns history off, only the newest comment becomes an item.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using BraraNor.Model;
using BraraNor.Utility;

namespace BraraNor.ViewModel.CustomControls
{
    public class CommentHistoryViewModel : BaseViewModel
    {
        public CommentHistoryViewModel(int issueId)
        {
            IssueComment[] comments = new IssueComment[0];
            using (var issueCommentProvider = ServiceLocator.Current.Get<IIssueCommentProvider>(true))
            {
                comments = issueCommentProvider.SelectCommentsByIssueId(issueId);
            }
            
            // Descending order puts the newest comment first, so the break below keeps exactly
            // that one. For example, comments from Mon, Wed and Tue yield only Wed's item when
            // history is off. With no comments, Items stays empty.
            comments = comments.OrderByDescending(i => i.DateTime).ToArray();

            Items = new Collection<CommentHistoryItemViewModel>();

            foreach(var comment in comments)
            {
                Items.Add(new CommentHistoryItemViewModel(comment.DateTime, comment.Name, comment.Comment));

                if (!ZoneSettings.Instance.IsCommentHistoryEnabled)
                    break;
            }

        }
        public Collection<CommentHistoryItemViewModel> Items { get; set; }
    }
}
