/*
 * Exercises the comment data access against a new database file for each test. The tests insert,
 * validate, update and delete comments, and check that the owning item's TotalComment counts only
 * validated comments. They also check that lists, pages and searches filter by validation state,
 * owner, author, keywords and creation time. A helper rewrites creation times from comment ids, so
 * newest-first ordering and the date boundaries are fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BizPortal.Entity;
using BizPortal.Filter;
using BizPortal.SQLiteDAL;

using SleepingTiger.Model;

using Xunit;

namespace BizPortal.Tests
{
    public class CommentDaoTests : DatabaseTest
    {
        /// <summary>
        /// Built per test instance, so every test starts with new DAO objects over its own
        /// database.
        /// </summary>
        private readonly CommentDao commentDao = new CommentDao();
        private readonly ProductDao productDao = new ProductDao();

        private int insertComment(CommentBelongTypes belongType, int targetId, bool validated, string content = "Nice", string authorName = "Ann")
        {
            return commentDao.InsertComment(new Comment { Content = content, BelongType = belongType, TargetId = targetId, AuthorName = authorName, AuthorEmail = authorName.ToLower() + "@mail.test", Validated = validated });
        }

        /// <summary>
        /// Reads the counter stored on the product row, which CommentDao keeps in step as comments
        /// change.
        /// </summary>
        private int totalComment(int productId)
        {
            return productDao.GetProduct(productId).TotalComment;
        }

        /// <summary>
        /// A validated and an unvalidated product comment, then a validated article comment,
        /// created on the first, second and third of January 2026.
        /// </summary>
        private int[] insertThreeComments()
        {
            int[] ids =
            {
                insertComment(CommentBelongTypes.Product, 1, true, "Lovely tea", "Ann"),
                insertComment(CommentBelongTypes.Product, 1, false, "Too bitter", "Bob"),
                insertComment(CommentBelongTypes.Article, 1, true, "Good read", "Bob")
            };
            // Appends each comment's id to a fixed prefix, so ids 1, 2 and 3 become days 01, 02
            // and 03. This holds only while the fresh database hands out ids below 10.
            Execute("UPDATE [Comment] SET [CreateTime] = '2026-01-0' || [CommentId] || ' 00:00:00'");
            return ids;
        }

        [Fact]
        public void CommentsAreKeptAndTotalCountsValidatedOnes()
        {
            int productId = productDao.InsertProduct(new Product { Name = "Sencha" });
            int first = insertComment(CommentBelongTypes.Product, productId, true);
            int second = insertComment(CommentBelongTypes.Product, productId, false);
            int third = insertComment(CommentBelongTypes.Product, productId, false);
            // Only the first comment is validated, so the counter starts at 1 rather than 3.
            Assert.Equal(1, totalComment(productId));

            // Validating returns 1 for the one row it changed and raises the product's total to 2.
            Assert.Equal(1, commentDao.ValidateComment(second, true));
            Assert.Equal(2, totalComment(productId));

            Comment comment = commentDao.GetComment(third);
            comment.ReplyContent = "Thanks";
            comment.Validated = true;
            // UpdateComment returns the comment's id, not a row count, and switching Validated on
            // here also raises the total, to 3.
            Assert.Equal(third, commentDao.UpdateComment(comment));
            Assert.Equal("Thanks", commentDao.GetComment(third).ReplyContent);
            Assert.Equal(3, totalComment(productId));

            // Deleting a validated comment lowers the total again; DeleteComments returns how many
            // rows it removed.
            Assert.Equal(1, commentDao.DeleteComment(first));
            Assert.Equal(2, totalComment(productId));
            Assert.Equal(2, commentDao.DeleteComments(new[] { second, third }));
            Assert.Equal(0, totalComment(productId));
            Assert.Null(commentDao.GetComment(first));
        }

        [Fact]
        public void EachTargetKeepsItsOwnTotalAndUnknownIdsChangeNothing()
        {
            int topicId = new TopicDao().InsertTopic(new Topic { Title = "Help", UrlName = "help" });
            int articleId = new ArticleDao().InsertArticle(new Article { Title = "News" });
            // A Board comment whose TargetId matches the topic must not touch the topic's counter,
            // as the next assertions show.
            int boardComment = insertComment(CommentBelongTypes.Board, topicId, false);
            insertComment(CommentBelongTypes.Topic, topicId, true);
            insertComment(CommentBelongTypes.Article, articleId, true);
            insertComment(CommentBelongTypes.Article, articleId, true);

            Assert.Equal(1, commentDao.ValidateComment(boardComment, true));
            // The topic's 1 comes only from its own validated Topic comment, even after the Board
            // comment was validated.
            Assert.Equal(1, new TopicDao().GetTopic(topicId).TotalComment);
            Assert.Equal(2, new ArticleDao().GetArticle(articleId).TotalComment);
            // An id that matches no comment changes nothing and returns 0.
            Assert.Equal(0, commentDao.ValidateComment(99, true));
            Assert.Equal(0, commentDao.DeleteComment(99));
        }

        [Fact]
        public void CommentListsAndPagesFilterAsAsked()
        {
            int[] ids = insertThreeComments();
            int first = ids[0], second = ids[1], third = ids[2];

            // Validated comments of every owner type come back newest first: the third comment
            // (day 3), then the first (day 1).
            Assert.Equal(new[] { third, first }, commentDao.GetCommentList(true, 5).Select(c => (int)c.CommentId));
            Assert.Equal(new[] { second }, commentDao.GetCommentList(false, 5).Select(c => (int)c.CommentId));

            PagerInfo pagerInfo = new PagerInfo { PageIndex = 2, PageSize = 2 };
            // Newest first, page 1 of size 2 holds the third and second comments, so page 2 holds
            // only the first. The call also writes the total of 3 into pagerInfo.
            Assert.Equal(new[] { first }, commentDao.GetCommentPageList(pagerInfo).Select(c => (int)c.CommentId));
            Assert.Equal(3, pagerInfo.RecordCount);
            Func<bool, IEnumerable<int>> productComments = validated => commentDao.GetCommentPageList(CommentBelongTypes.Product, 1, validated, new PagerInfo { PageIndex = 1, PageSize = 10 }).Select(c => (int)c.CommentId);
            Assert.Equal(new[] { first }, productComments(true));
            // Passing false here applies no validation filter and returns both product comments.
            // GetCommentList(false) above returns only unvalidated ones.
            Assert.Equal(new[] { second, first }, productComments(false));
        }

        [Fact]
        public void CommentSearchNarrowsByEachField()
        {
            int[] ids = insertThreeComments();
            int first = ids[0], second = ids[1], third = ids[2];
            // Gives the third comment reply text, so a keyword search can be shown to match
            // replies as well as content.
            Comment reply = commentDao.GetComment(third);
            reply.ReplyContent = "Glad you liked it";
            commentDao.UpdateComment(reply);

            Func<CommentFilter, IEnumerable<int>> search = filter => commentDao.SearchCommentPageList(filter, new PagerInfo { PageIndex = 1, PageSize = 10 }).Select(c => (int)c.CommentId);
            Assert.Equal(new[] { third, second, first }, search(new CommentFilter()));
            // "tea" occurs only in the first comment's content, "Lovely tea".
            Assert.Equal(new[] { first }, search(new CommentFilter { Keywords = "tea" }));
            // "liked" occurs only in the reply added above, not in any comment content.
            Assert.Equal(new[] { third }, search(new CommentFilter { Keywords = "liked" }));
            Assert.Equal(new[] { second }, search(new CommentFilter { Validated = false }));
            // Lowercase "bob" still finds both of Bob's comments.
            Assert.Equal(new[] { third, second }, search(new CommentFilter { Author = "bob" }));
            Assert.Equal(new[] { third }, search(new CommentFilter { BelongType = CommentBelongTypes.Article }));
            // The start bound is inclusive: the second comment, created at midnight on day 2, is
            // kept.
            Assert.Equal(new[] { third, second }, search(new CommentFilter { StartCreateTime = new DateTime(2026, 1, 2) }));
            // The end bound is inclusive too, so the second comment appears in both date searches.
            Assert.Equal(new[] { second, first }, search(new CommentFilter { EndCreateTime = new DateTime(2026, 1, 2) }));
        }
    }
}
