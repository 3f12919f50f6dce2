/*
 * Gathers site-wide counts of products, articles, topics, attachments and comments in one round
 * trip. GetSiteInfo builds a single SELECT whose seventeen columns are scalar COUNT subqueries. It
 * binds the type and validation values those subqueries share and builds a SiteInfo from the one
 * row that comes back.
 */
using System;
using System.Data;
using System.Data.SQLite;
using BizPortal.Common;
using BizPortal.IDAL;
using BizPortal.Entity;
using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.SQLiteDAL {
    /// <summary>
    /// 站点统计数据访问类。
    /// </summary>
    public class SiteInfoDao : ISiteInfoDao {
        #region ISiteInfoDao 成员

        /// <summary>
        /// Returns the counts, or null if the reader yields no row. In SQLite, a SELECT of
        /// expressions with no FROM clause returns exactly one row, so the result is normally
        /// filled.
        /// </summary>
        public SiteInfo GetSiteInfo() {
            SiteInfo siteInfo = null;

            // ---------------------------------------------------------------
            // 库查询子句。
            // ---------------------------------------------------------------
            string totalProductSql = "SELECT COUNT(*) FROM [Product]";
            string totalArticleSql = "SELECT COUNT(*) FROM [Article]";
            string totalTopicSql = "SELECT COUNT(*) FROM [Topic]";
            string totalAttachSql = "SELECT COUNT(*) FROM [AttachFile]";
            // The three attachment counts split AttachFile by BelongType, using the
            // AttachBelongTypes values bound below. Attachments of any other type appear only in
            // the overall total.
            string totalProductAttachSql = "SELECT COUNT(*) FROM [AttachFile] WHERE [BelongType] = @ProductAttachType";
            string totalArticleAttachSql = "SELECT COUNT(*) FROM [AttachFile] WHERE [BelongType] = @ArticleAttachType";
            string totalTopicAttachSql = "SELECT COUNT(*) FROM [AttachFile] WHERE [BelongType] = @TopicAttachType";
            string totalCommentSql = "SELECT COUNT(*) FROM [Comment]";
            // The unvalidated counts compare Validated with @Unvalidated, which is bound to false.
            // Each comment type has both a total and an unvalidated count, and the Board type
            // supplies the message board figures.
            string totalUnvalidatedCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [Validated] = @Unvalidated";
            string totalMessageBoardCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @BoardCommentType";
            string totalUnvalidatedMessageBoardCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @BoardCommentType AND [Validated] = @Unvalidated";
            string totalProductCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @ProductCommentType";
            string totalUnvalidatedProductCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @ProductCommentType AND [Validated] = @Unvalidated";
            string totalArticleCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @ArticleCommentType";
            string totalUnvalidatedArticleCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @ArticleCommentType AND [Validated] = @Unvalidated";
            string totalTopicCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @TopicCommentType";
            string totalUnvalidatedTopicCommentSql = "SELECT COUNT(*) FROM [Comment] WHERE [BelongType] = @TopicCommentType AND [Validated] = @Unvalidated";

            // Placeholders {0} to {16} must stay in the same order as the arguments that follow,
            // because position decides which alias a subquery lands under. Moving totalTopicSql to
            // second place, for example, would put the topic count in TotalArticle.
            string sql = string.Format(
                "SELECT \r\n"
                + "    ({0}) AS [TotalProduct],\r\n"
                + "    ({1}) AS [TotalArticle],\r\n"
                + "    ({2}) AS [TotalTopic],\r\n"
                + "    ({3}) AS [TotalAttach],\r\n" // 总附件。
                + "    ({4}) AS [TotalProductAttach],\r\n" // 产品相关总附件
                + "    ({5}) AS [TotalArticleAttach],\r\n"
                + "    ({6}) AS [TotalTopicAttach],\r\n"
                + "    ({7}) AS [TotalComment],\r\n" // 总评论。
                + "    ({8}) AS [TotalUnvalidatedComment],\r\n"
                + "    ({9}) AS [TotalMessageBoardComment],\r\n"
                + "    ({10}) AS [TotalUnvalidatedMessageBoardComment],\r\n"
                + "    ({11}) AS [TotalProductComment],\r\n"
                + "    ({12}) AS [TotalUnvalidatedProductComment],\r\n"
                + "    ({13}) AS [TotalArticleComment],\r\n"
                + "    ({14}) AS [TotalUnvalidatedArticleComment],\r\n"
                + "    ({15}) AS [TotalTopicComment],\r\n"
                + "    ({16}) AS [TotalUnvalidatedTopicComment]\r\n"
                + "", totalProductSql, totalArticleSql, totalTopicSql, totalAttachSql, totalProductAttachSql,
                totalArticleAttachSql, totalTopicAttachSql, totalCommentSql, totalUnvalidatedCommentSql,
                totalMessageBoardCommentSql, totalUnvalidatedMessageBoardCommentSql,
                totalProductCommentSql, totalUnvalidatedProductCommentSql, totalArticleCommentSql, totalUnvalidatedArticleCommentSql,
                totalTopicCommentSql, totalUnvalidatedTopicCommentSql);
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                // Attachment types and comment types come from two enums, AttachBelongTypes and
                // CommentBelongTypes, so each gets its own parameter. Every subquery that names a
                // parameter reads the same bound value.
                query.CreateParameter<byte>("@ProductAttachType", (byte)AttachBelongTypes.Product, DbType.Byte);
                query.CreateParameter<byte>("@ArticleAttachType", (byte)AttachBelongTypes.Article, DbType.Byte);
                query.CreateParameter<byte>("@TopicAttachType", (byte)AttachBelongTypes.Topic, DbType.Byte);

                query.CreateParameter<byte>("@BoardCommentType", (byte)CommentBelongTypes.Board, DbType.Byte);
                query.CreateParameter<byte>("@ProductCommentType", (byte)CommentBelongTypes.Product, DbType.Byte);
                query.CreateParameter<byte>("@ArticleCommentType", (byte)CommentBelongTypes.Article, DbType.Byte);
                query.CreateParameter<byte>("@TopicCommentType", (byte)CommentBelongTypes.Topic, DbType.Byte);

                // false marks a comment as not yet validated in every unvalidated count.
                query.CreateParameter<bool>("@Unvalidated", false, DbType.Boolean);

                using (XSQLiteDbReader dbReader = query.ExecuteReader(sql)) {
                    if (dbReader.Next) {
                        siteInfo = new SiteInfo(dbReader);
                    }
                }
            }

            return siteInfo;
        }

        #endregion
    }
}
