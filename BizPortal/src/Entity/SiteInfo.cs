/*
 * Carries site-wide counts read as a single row: products, articles, topics, attachments and
 * comments. Attachment counts are also split by owner, and comment counts by module and by
 * unvalidated state. The reader constructor expects all seventeen columns in that row, each read
 * as an int. The example program prints every property by reflection, so any property added here
 * shows up in its output.
 */
using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Site statistics
    /// </summary>
    public class SiteInfo
    {
        public int TotalProduct { get; set; }

        public int TotalArticle { get; set; }

        public int TotalTopic { get; set; }

        /// <summary>
        /// The overall attachment total comes first, followed by its breakdown for products,
        /// articles and topics.
        /// </summary>
        public int TotalAttach { get; set; }

        public int TotalProductAttach { get; set; }

        public int TotalArticleAttach { get; set; }

        public int TotalTopicAttach { get; set; }

        /// <summary>
        /// The overall comment total and its unvalidated part come first, followed by one pair for
        /// each module of CommentBelongTypes: board, product, article and topic.
        /// </summary>
        public int TotalComment { get; set; }

        public int TotalUnvalidatedComment { get; set; }

        public int TotalMessageBoardComment { get; set; }

        public int TotalUnvalidatedMessageBoardComment { get; set; }

        public int TotalProductComment { get; set; }

        public int TotalUnvalidatedProductComment { get; set; }

        public int TotalArticleComment { get; set; }

        public int TotalUnvalidatedArticleComment { get; set; }

        public int TotalTopicComment { get; set; }

        public int TotalUnvalidatedTopicComment { get; set; }

        public SiteInfo()
        {
        }

        /// <summary>
        /// Column names must match the names used here exactly, because each value is fetched by
        /// name.
        /// </summary>
        public SiteInfo(XSQLiteDbReader reader)
        {
            TotalProduct = reader.Get<int>("TotalProduct");
            TotalArticle = reader.Get<int>("TotalArticle");
            TotalTopic = reader.Get<int>("TotalTopic");
            TotalAttach = reader.Get<int>("TotalAttach");
            TotalProductAttach = reader.Get<int>("TotalProductAttach");
            TotalArticleAttach = reader.Get<int>("TotalArticleAttach");
            TotalTopicAttach = reader.Get<int>("TotalTopicAttach");
            TotalComment = reader.Get<int>("TotalComment");
            TotalUnvalidatedComment = reader.Get<int>("TotalUnvalidatedComment");
            TotalMessageBoardComment = reader.Get<int>("TotalMessageBoardComment");
            TotalUnvalidatedMessageBoardComment = reader.Get<int>("TotalUnvalidatedMessageBoardComment");
            TotalProductComment = reader.Get<int>("TotalProductComment");
            TotalUnvalidatedProductComment = reader.Get<int>("TotalUnvalidatedProductComment");
            TotalArticleComment = reader.Get<int>("TotalArticleComment");
            TotalUnvalidatedArticleComment = reader.Get<int>("TotalUnvalidatedArticleComment");
            TotalTopicComment = reader.Get<int>("TotalTopicComment");
            TotalUnvalidatedTopicComment = reader.Get<int>("TotalUnvalidatedTopicComment");
        }
    }
}
