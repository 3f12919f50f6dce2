/*
 * Declares comment storage for every module. It covers insert, update, moderation through
 * ValidateComment, delete, and list queries chosen by validated flag, by module and target id, by
 * CommentFilter, or by page.
 */
using System.Collections.Generic;

using BizPortal.Entity;
using BizPortal.Filter;

using SleepingTiger.Model;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Comment data access
    /// </summary>
    public interface ICommentDao
    {
        int InsertComment(Comment comment);

        int UpdateComment(Comment comment);

        /// <summary>
        /// Sets the Validated flag. The example validates a new comment right after inserting it,
        /// before it reads the product's TotalComment.
        /// </summary>
        int ValidateComment(int commentId, bool validated);

        int DeleteComment(int commentId);

        int DeleteComments(IEnumerable<int> commentIds);

        Comment GetComment(int commentId);

        List<Comment> GetCommentList(bool isValidated, int number);

        List<Comment> GetCommentPageList(PagerInfo pagerInfo);

        List<Comment> GetCommentPageList(CommentBelongTypes belongType, int targetId, bool isValidated, PagerInfo pagerInfo);

        List<Comment> SearchCommentPageList(CommentFilter commentFilter, PagerInfo pagerInfo);
    }
}
