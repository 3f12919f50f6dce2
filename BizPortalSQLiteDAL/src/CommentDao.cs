/*
 * Stores and reads comments in the SQLite Comment table and keeps the TotalComment column of the
 * owning Topic, Article or Product row in step with its count of validated comments. Each public
 * method opens its own SQLiteQuery. Every write that changes rows ends by calling
 * updateTotalComment on that same query. Methods that validate or delete load the comment first,
 * because its BelongType and TargetId are needed to find the owner once the row has changed or is
 * gone. Paged reads give the query's pager a table, key, order and, for searches, a WHERE clause
 * built by buildWhereString.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using SleepingTiger.Common;
using SleepingTiger.Model;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;
using BizPortal.Common;
using BizPortal.IDAL;
using BizPortal.Entity;
using BizPortal.Filter;

namespace BizPortal.SQLiteDAL {
    /// <summary>
    /// 评论数据访问类。
    /// </summary>
    public class CommentDao : ICommentDao {
        #region ICommentDao 成员

        /// <summary>
        /// Adds one comment and returns its new CommentId, or 0 when no row was inserted. ReplyTime
        /// is written as DateTime.MinValue instead of a value from the comment, and ReplyContent is
        /// not part of the insert.
        /// </summary>
        public int InsertComment(Comment comment) {
            int retVal = 0;
            string sql = "INSERT INTO [Comment]([Content], [BelongType], [TargetId], [AuthorName], [AuthorEmail], [Validated], [ReplyTime]) "
                + "VALUES (@Content, @BelongType, @TargetId, @AuthorName, @AuthorEmail, @Validated, @ReplyTime)";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<string>("@Content", comment.Content, DbType.String);
                query.CreateParameter<byte>("@BelongType", (byte)comment.BelongType, DbType.Byte);
                query.CreateParameter<int>("@TargetId", comment.TargetId, DbType.Int32);
                query.CreateParameter<string>("@AuthorName", comment.AuthorName, DbType.String);
                query.CreateParameter<string>("@AuthorEmail", comment.AuthorEmail, DbType.String);
                query.CreateParameter<bool>("@Validated", comment.Validated, DbType.Boolean);
                query.CreateParameter<DateTime>("@ReplyTime", DateTime.MinValue, DbType.DateTime);

                retVal = query.ExecuteNonQuery(sql);

                if (retVal > 0) {
                    // last_insert_rowid() reports the rowid just created, so it runs on the same
                    // query straight after the insert. It replaces the affected-row count in
                    // retVal: a count of 1 becomes an id such as 57.
                    retVal = query.ExecuteScalar<int>("SELECT last_insert_rowid()");

                    // Recounts the owner's validated comments, so a new comment that is not yet
                    // validated leaves the owner's total unchanged.
                    updateTotalComment(query, comment.BelongType, comment.TargetId);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Saves the reply text and the validation flag. ReplyTime is stamped inside the SQL with
        /// the database's local current time, so comment.ReplyTime does not decide the stored
        /// value. Returns the CommentId when a row matched, otherwise 0.
        /// </summary>
        public int UpdateComment(Comment comment) {
            int retVal = 0;
            string sql = "UPDATE [Comment] SET "
                + "[ReplyContent] = @ReplyContent, "
                + "[ReplyTime] = DATETIME(CURRENT_TIMESTAMP,'localtime'), "
                + "[Validated] = @Validated "
                + "WHERE [CommentId] = @CommentId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<long>("@CommentId", comment.CommentId, DbType.Int64);
                query.CreateParameter<string>("@ReplyContent", comment.ReplyContent, DbType.String);
                query.CreateParameter<DateTime>("@ReplyTime", comment.ReplyTime, DbType.DateTime);
                query.CreateParameter<bool>("@Validated", comment.Validated, DbType.Boolean);

                int affected = query.ExecuteNonQuery(sql);

                if (affected > 0) {
                    // CommentId is bound as Int64 but returned as int, and Convert.ToInt32 throws
                    // OverflowException for ids above 2147483647.
                    retVal = Convert.ToInt32(comment.CommentId);

                    // The owner is taken from comment.Originality, not from the comment's own
                    // BelongType and TargetId, so the caller has to supply an Originality that
                    // describes the comment's owner.
                    updateTotalComment(query, comment.Originality.BelongType, comment.Originality.TargetId);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the Validated flag of one comment and returns the number of rows changed, or 0 when
        /// no comment has that id. Flipping the flag can move the owner's total up or down by one.
        /// </summary>
        public int ValidateComment(int commentId, bool validated) {
            int retVal = 0;
            string sql = "UPDATE [Comment] SET [Validated] = @Validated WHERE [CommentId] = @CommentId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                Comment comment = null;

                query.CreateParameter<int>("@CommentId", commentId, DbType.Int32);
                // The row is read only to learn its BelongType and TargetId for the recount, and
                // the reader is closed before the update runs.
                using (XSQLiteDbReader dbReader = query.ExecuteReader("SELECT * FROM [Comment] WHERE [CommentId] = @CommentId LIMIT 1")) {
                    if (dbReader.Next) {
                        comment = new Comment(dbReader);
                    }
                }

                if (comment != null) {
                    query.CreateParameter<int>("@CommentId", commentId, DbType.Int32);
                    query.CreateParameter<bool>("@Validated", validated, DbType.Boolean);

                    retVal = query.ExecuteNonQuery(sql);

                    if (retVal > 0) {
                        updateTotalComment(query, comment.BelongType, comment.TargetId);
                    }
                }
            }

            return retVal;
        }

        public int DeleteComment(int commentId) {
            int retVal = 0;
            string sql = "DELETE FROM [Comment] WHERE [CommentId] = @CommentId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                Comment comment = null;

                query.CreateParameter<int>("@CommentId", commentId, DbType.Int32);
                // The owner has to be read before the delete, because afterwards no row names it
                // any more.
                using (XSQLiteDbReader dbReader = query.ExecuteReader("SELECT * FROM [Comment] WHERE [CommentId] = @CommentId LIMIT 1")) {
                    if (dbReader.Next) {
                        comment = new Comment(dbReader);
                    }
                }

                if (comment != null) {
                    retVal = query.ExecuteNonQuery(sql);

                    if (retVal > 0) {
                        updateTotalComment(query, comment.BelongType, comment.TargetId);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Deletes a set of comments in one statement and returns the total number of rows removed.
        /// StringHelper.Join turns the ids into text that is placed directly inside an IN list, and
        /// that same text drives both the lookup and the delete.
        /// </summary>
        public int DeleteComments(IEnumerable<int> commentIds) {
            int retVal = 0;
            string commentIdsString = StringHelper.Join(commentIds);
            string sql = string.Format("DELETE FROM [Comment] WHERE [CommentId] IN ({0})", commentIdsString);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                List<Comment> comments = new List<Comment>();
                using (XSQLiteDbReader dbReader = query.ExecuteReader(string.Format("SELECT * FROM [Comment] WHERE [CommentId] IN ({0})", commentIdsString))) {
                    // All matching rows are loaded before the delete so that each owner can still
                    // be recounted afterwards.
                    while (dbReader.Next) {
                        Comment comment = new Comment(dbReader);
                        comments.Add(comment);
                    }
                }

                retVal = query.ExecuteNonQuery(sql);

                if (retVal > 0) {
                    // One recount runs for each deleted comment, so an owner that lost three
                    // comments is recounted three times, and each pass writes the same final
                    // count.
                    foreach (Comment comment in comments) {
                        updateTotalComment(query, comment.BelongType, comment.TargetId);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the comment with that id, or null when none matches.
        /// </summary>
        public Comment GetComment(int commentId) {
            Comment comment = null;
            string sql = "SELECT * FROM [Comment] WHERE [CommentId] = @CommentId LIMIT 1";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<int>("@CommentId", commentId, DbType.Int32);
                using (XSQLiteDbReader dbReader = query.ExecuteReader(sql)) {
                    if (dbReader.Next) {
                        comment = new Comment(dbReader);
                    }
                }
            }

            return comment;
        }

        /// <summary>
        /// Returns up to number comments in the given Validated state, newest CreateTime first.
        /// number is formatted into the LIMIT, so 5 gives LIMIT 5. In SQLite, 0 returns an empty
        /// list and a negative limit returns every matching row.
        /// </summary>
        public List<Comment> GetCommentList(bool isValidated, int number) {
            List<Comment> comments = new List<Comment>();
            string sql = string.Format(
                "SELECT * FROM [Comment] WHERE [Validated] = @Validated ORDER BY [CreateTime] DESC "
                + "LIMIT {0}", number);
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<bool>("@Validated", isValidated, DbType.Boolean);
                using (XSQLiteDbReader dbReader = query.ExecuteReader(sql)) {
                    while (dbReader.Next) {
                        Comment comment = new Comment(dbReader);
                        comments.Add(comment);
                    }
                }
            }

            return comments;
        }

        /// <summary>
        /// Reads one page of all comments through the query's pager, ordered by CommentId
        /// descending so the highest ids come first. The page position and size come from
        /// pagerInfo.
        /// </summary>
        public List<Comment> GetCommentPageList(PagerInfo pagerInfo) {
            List<Comment> comments = new List<Comment>();
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.QueryPager.TableName = "[Comment]";
                query.QueryPager.PrimaryKey = "[CommentId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = "*";
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.IsQueryCount = true;

                using (XSQLiteDbReader dbReader = query.QueryPager.ExecutePageReader()) {
                    while (dbReader.Next) {
                        Comment comment = new Comment(dbReader);
                        comments.Add(comment);
                    }
                }
            }

            return comments;
        }
        /// <summary>
        /// Pages through the comments of one owner, chosen by belongType and targetId, with the
        /// highest CommentId first.
        /// </summary>
        public List<Comment> GetCommentPageList(CommentBelongTypes belongType, int targetId, bool isValidated, PagerInfo pagerInfo) {
            List<Comment> comments = new List<Comment>();
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                string whereSql = "[BelongType] = @BelongType AND [TargetId] = @TargetId";
                // The Validated condition is added only when isValidated is true, which limits the
                // page to validated comments. With false, validated and unvalidated comments both
                // come back. @Validated is always bound to true.
                if (isValidated) {
                    whereSql += " AND [Validated] = @Validated";
                }

                query.QueryPager.TableName = "[Comment]";
                query.QueryPager.PrimaryKey = "[CommentId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = "*";
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.WhereString = whereSql;
                query.QueryPager.IsQueryCount = true;
                query.CreateParameter<byte>("@BelongType", (byte)belongType, DbType.Byte);
                query.CreateParameter<int>("@TargetId", targetId, DbType.Int32);
                query.CreateParameter<bool>("@Validated", true, DbType.Boolean);

                using (XSQLiteDbReader dbReader = query.QueryPager.ExecutePageReader()) {
                    while (dbReader.Next) {
                        Comment comment = new Comment(dbReader);
                        comments.Add(comment);
                    }
                }
            }

            return comments;
        }

        public List<Comment> SearchCommentPageList(CommentFilter commentFilter, PagerInfo pagerInfo) {
            List<Comment> comments = new List<Comment>();
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {

                query.QueryPager.TableName = "[Comment]";
                query.QueryPager.PrimaryKey = "[CommentId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = "*";
                query.QueryPager.PagerInfo = pagerInfo;
                // buildWhereString both returns the clause and adds its parameters to this query,
                // so it has to run on the same query before the page is read.
                query.QueryPager.WhereString = buildWhereString(query, commentFilter);
                query.QueryPager.IsQueryCount = true;

                using (XSQLiteDbReader dbReader = query.QueryPager.ExecutePageReader()) {
                    while (dbReader.Next) {
                        Comment comment = new Comment(dbReader);
                        comments.Add(comment);
                    }
                }
            }

            return comments;
        }

        #endregion

        #region private method

        /// <summary>
        /// 构建查询条件子句。
        /// </summary>
        private string buildWhereString(SQLiteQuery query, CommentFilter commentFilter) {
            // Each filter value that is set adds its condition followed by AND and binds its
            // parameter. The closing 1 = 1 completes the last AND, and when no filter is set the
            // clause is just 1 = 1, which matches every row.
            string whereSql = string.Empty;

            if (!string.IsNullOrEmpty(commentFilter.Keywords)) {
                whereSql += "([Content] LIKE @Keywords OR [ReplyContent] LIKE @Keywords) AND ";
                // Wrapping the text in % lets LIKE match anywhere in the value: Keywords abc
                // becomes %abc%, checked against both Content and ReplyContent.
                query.CreateParameter<string>("@Keywords", "%" + commentFilter.Keywords + "%", DbType.String);
            }

            // A null Validated adds no condition, so comments in both states are returned.
            if (commentFilter.Validated != null) {
                whereSql += "[Validated] = @Validated AND ";
                query.CreateParameter<bool>("@Validated", commentFilter.Validated.Value, DbType.Boolean);
            }

            if (!string.IsNullOrEmpty(commentFilter.Author)) {
                whereSql += "([AuthorName] LIKE @Author OR [AuthorEmail] LIKE @Author) AND ";
                query.CreateParameter<string>("@Author", "%" + commentFilter.Author + "%", DbType.String);
            }

            if (commentFilter.BelongType != null) {
                whereSql += "[BelongType] = @BelongType AND ";
                query.CreateParameter<byte>("@BelongType", (byte)commentFilter.BelongType, DbType.Byte);
            }

            // Both time bounds are inclusive, and either one can be set alone to give an
            // open-ended range.
            if (commentFilter.StartCreateTime != null) {
                whereSql += "[CreateTime] >= @StartCreateTime AND ";
                query.CreateParameter<DateTime>("@StartCreateTime", commentFilter.StartCreateTime.Value, DbType.DateTime);
            }

            if (commentFilter.EndCreateTime != null) {
                whereSql += "[CreateTime] <= @EndCreateTime AND ";
                query.CreateParameter<DateTime>("@EndCreateTime", commentFilter.EndCreateTime.Value, DbType.DateTime);
            }

            whereSql += "1 = 1";

            return whereSql;
        }

        private int updateTotalComment(SQLiteQuery query, CommentBelongTypes belongType, int targetId) {
            int retVal = 0;

            query.CreateParameter<int>("@TargetId", targetId, DbType.Int32);
            query.CreateParameter<bool>("@Validated", true, DbType.Boolean);
            switch (belongType) {
                // Board comments bind no @BelongType and get no SQL below, so for them nothing is
                // updated and 0 is returned.
                case CommentBelongTypes.Board: {

                    };
                    break;
                case CommentBelongTypes.Topic: {
                        query.CreateParameter<byte>("@BelongType", (byte)CommentBelongTypes.Topic, DbType.Byte);
                    };
                    break;
                case CommentBelongTypes.Article: {
                        query.CreateParameter<byte>("@BelongType", (byte)CommentBelongTypes.Article, DbType.Byte);
                    };
                    break;
                case CommentBelongTypes.Product: {
                        query.CreateParameter<byte>("@BelongType", (byte)CommentBelongTypes.Product, DbType.Byte);
                    }; break;
            }
            string totalCommentSql = null;
            // The second switch picks the table. Each statement sets TotalComment from a COUNT(*)
            // subquery, so the value is rebuilt from scratch rather than adjusted by one.
            switch (belongType) {
                case CommentBelongTypes.Board: {

                    };
                    break;
                case CommentBelongTypes.Topic: {
                        totalCommentSql = "UPDATE [Topic] SET "
                            + "[TotalComment] = ("
                            + "SELECT COUNT(*) FROM [Comment] "
                            + "WHERE [BelongType] = @BelongType "
                            + "AND [TargetId] = @TargetId "
                            + "AND [Validated] = @Validated) "
                            + "WHERE [TopicId] = @TargetId";
                    }; break;
                case CommentBelongTypes.Article: {
                        totalCommentSql = "UPDATE [Article] SET "
                            + "[TotalComment] = ("
                            + "SELECT COUNT(*) FROM [Comment] "
                            + "WHERE [BelongType] = @BelongType "
                            + "AND [TargetId] = @TargetId "
                            + "AND [Validated] = @Validated) "
                            + "WHERE [ArticleId] = @TargetId";
                    }; break;
                case CommentBelongTypes.Product: {
                        totalCommentSql = "UPDATE [Product] SET "
                            + "[TotalComment] = ("
                            + "SELECT COUNT(*) FROM [Comment] "
                            + "WHERE [BelongType] = @BelongType "
                            + "AND [TargetId] = @TargetId "
                            + "AND [Validated] = @Validated) "
                            + "WHERE [ProductId] = @TargetId";
                    }; break;
            }

            // totalCommentSql stays null for Board and for any type not listed, which skips the
            // update.
            if (!string.IsNullOrEmpty(totalCommentSql)) {
                retVal = query.ExecuteNonQuery(totalCommentSql);
            }

            return retVal;
        }

        #endregion
    }
}
