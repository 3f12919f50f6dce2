/*
 * Stores and reads Article rows in SQLite. Each public method opens its own SQLiteQuery on
 * Config.SQLITE_CONNECTION_STRING, binds named parameters and disposes the query when done.
 * Insert, update and delete keep the ArticleCount column of ArticleCategory in step: on the same
 * query after the write, they recount with a COUNT(*) subquery each top-level and second-level
 * category that an article enters or leaves. Reads return single rows, an article with its
 * neighbours by id, id-filtered lists and pages built through the query's QueryPager. The pager is
 * given the table, the key order, the SampleFields column list and an optional WHERE clause. Two
 * anti-join queries against TextIndexLog pick articles that have no log row yet and logged ids
 * whose article is gone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SleepingTiger.Model;
using SleepingTiger.Common;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;
using BizPortal.Common;
using BizPortal.Entity;
using BizPortal.Filter;

namespace BizPortal.SQLiteDAL
{
    /// <summary>
    /// Implements BizPortal.IDAL.IArticleDao and holds no state besides the SampleFields column
    /// list.
    /// </summary>
    public class ArticleDao : BizPortal.IDAL.IArticleDao
    {
        /// <summary>
        /// 增加一条新的Article数据
        /// </summary>
        /// <param name="article">Article实体信息</param>
        /// <returns>记录编号</returns>        
        public int InsertArticle(Entity.Article article)
        {
            // Holds the affected-row count first and is then replaced by the new rowid; it stays 0
            // when the insert affects no row.
            int articleId = 0;
            
            string sqlString = "INSERT INTO [Article]([Title], [CategoryId], [Level2CategoryId], [Brief], [Content], [EnableComment], [UpdateTime]) VALUES (@Title, @CategoryId, @Level2CategoryId, @Brief, @Content, @EnableComment, @UpdateTime)";

            // The insert, the rowid read and both recounts all run on this one query, which the
            // using block disposes at the end.
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<string>("@Title", article.Title, DbType.String);
                query.CreateParameter<int>("@CategoryId", article.CategoryId, DbType.Int32);
                query.CreateParameter<int>("@Level2CategoryId", article.Level2CategoryId, DbType.Int32);
                query.CreateParameter<string>("@Brief", article.Brief, DbType.String);
                query.CreateParameter<string>("@Content", article.Content, DbType.String);
                query.CreateParameter<bool>("@EnableComment", article.EnableComment, DbType.Boolean);
                // New rows get DateTime.MinValue for UpdateTime; UpdateArticle later stamps it
                // with the local time from SQLite.
                query.CreateParameter<DateTime>("@UpdateTime", DateTime.MinValue, DbType.DateTime);

                articleId = query.ExecuteNonQuery(sqlString);

                if (articleId > 0)
                {
                    // SQLite's last_insert_rowid() reports the rowid of the latest insert on the
                    // connection, so it is read through this same query straight after the insert
                    // and before any other write.
                    articleId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");

                    // The recount reuses the @CategoryId parameter bound above. COUNT(*)
                    // recomputes the total from the Article table rather than adding one, so the
                    // stored count matches the rows even if it had drifted. A CategoryId of 0 or
                    // less means no category and is skipped.
                    if (article.CategoryId > 0)
                    {
                        string updateCategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";

                        query.ExecuteNonQuery(updateCategorySql);
                    }

                    if (article.Level2CategoryId > 0)
                    {
                        // Second-level categories are rows of the same ArticleCategory table,
                        // matched on its CategoryId column, but their articles are counted through
                        // Article.Level2CategoryId.
                        string updateLevel2CategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";

                        query.ExecuteNonQuery(updateLevel2CategorySql);
                    }
                }
            }

            return articleId;
        }

        /// <summary>
        /// 更新一条Article数据
        /// </summary>
        /// <param name="article">Article实体信息</param>
        /// <returns>更新成功返回记录ID，失败返回0(服务器端执行方法)</returns>
        public int UpdateArticle(Entity.Article article)
        {
            int articleId;
   
            // UpdateTime is set by SQLite to the current local time, not taken from the entity.
            string sqlString = @"UPDATE [Article] SET [Title] = @Title, [CategoryId] = @CategoryId, [Level2CategoryId] = @Level2CategoryId, [Brief] = @Brief, [Content] = @Content, [UpdateTime] = DATETIME(CURRENT_TIMESTAMP,'localtime'), [EnableComment] = @EnableComment WHERE [ArticleId] = @ArticleId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<long>("@ArticleId", article.ArticleId, DbType.Int64);
                query.CreateParameter<string>("@Title", article.Title, DbType.String);
                query.CreateParameter<int>("@CategoryId", article.CategoryId, DbType.Int32);
                query.CreateParameter<int>("@Level2CategoryId", article.Level2CategoryId, DbType.Int32);
                query.CreateParameter<string>("@Brief", article.Brief, DbType.String);
                query.CreateParameter<string>("@Content", article.Content, DbType.String);
                query.CreateParameter<bool>("@EnableComment", article.EnableComment, DbType.Boolean);

                // result is the affected-row count; 0 means no row had this ArticleId, and the
                // method then returns 0 without touching any counts.
                int result = query.ExecuteNonQuery(sqlString);

                if (result > 0)
                {
                    // Convert.ToInt32 throws an OverflowException for an id outside the int range.
                    articleId = Convert.ToInt32(article.ArticleId);

                    // Originality holds the category ids as they were before the edit and is
                    // dereferenced here, so it must be non-null. Counts are redone only when the
                    // category changed: for a move from 3 to 5, the first recount runs with
                    // @CategoryId = 5 and the second with @OriginalCategoryId = 3.
                    if (article.Originality.CategoryId != article.CategoryId)
                    {
                        string cmdString = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";

                        // A new id of 0 or less means the article left its category, so only the
                        // old category is recounted.
                        if (article.CategoryId > 0)
                        {
                            query.ExecuteNonQuery(cmdString);
                        }

                        if (article.Originality.CategoryId > 0)
                        {
                            query.CreateParameter<int>("@OriginalCategoryId", article.Originality.CategoryId, DbType.Int32);

                            // Replace swaps both occurrences of the parameter name, so the
                            // subquery and the WHERE both target the original category.
                            query.ExecuteNonQuery(cmdString.Replace("@CategoryId", "@OriginalCategoryId"));
                        }
                    }

                    // Same handling for the second-level category, using @Level2CategoryId and the
                    // separately bound @OriginalLevel2CategoryId.
                    if (article.Originality.Level2CategoryId != article.Level2CategoryId)
                    {
                        string cmdString = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";

                        if (article.Level2CategoryId > 0)
                        {
                            query.ExecuteNonQuery(cmdString);
                        }

                        if (article.Originality.Level2CategoryId > 0)
                        {
                            query.CreateParameter<int>("@OriginalLevel2CategoryId", article.Originality.Level2CategoryId, DbType.Int32);

                            query.ExecuteNonQuery(cmdString.Replace("@Level2CategoryId", "@OriginalLevel2CategoryId"));
                        }
                    }
                }
                else
                {
                    articleId = 0;
                }
            }

            return articleId;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="articleId">Article编号</param>
        /// <returns>删除成功返回记录ID，失败返回0(服务器端执行方法)</returns>
        public int DeleteArticle(int articleId)
        {
            // The row is read before the delete because its category ids are needed for the
            // recounts and cannot be fetched once it is gone.
            Article article = GetArticle(articleId);

            int result = 0;

            // An id with no row has nothing to delete and no category to recount.
            if (article == null)
            {
                return result;
            }

            string sqlString = @"DELETE FROM [Article] WHERE [ArticleId] = @ArticleId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ArticleId", articleId, DbType.Int32);

                // result is the value ExecuteNonQuery reports for the delete and is what the
                // method returns; the recounts follow so they already see the row removed.
                result = query.ExecuteNonQuery(sqlString);

                if (article.CategoryId > 0)
                {
                    string updateCategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";

                    query.CreateParameter<int>("@CategoryId", article.CategoryId, DbType.Int32);

                    query.ExecuteNonQuery(updateCategorySql);
                }

                if (article.Level2CategoryId > 0)
                {
                    string updateLevel2CategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";

                    query.CreateParameter<int>("@Level2CategoryId", article.Level2CategoryId, DbType.Int32);

                    query.ExecuteNonQuery(updateLevel2CategorySql);
                }
            }

            return result;
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        /// <param name="articleIds">文章编号集合</param>
        /// <returns>受影响的行数</returns>
        public int DeleteArticles(IEnumerable<int> articleIds)
        {
            int result = 0;

            // StringHelper.Join builds the text of the IN list from the int ids.
            string articleIdsString = StringHelper.Join<int>(articleIds);

            string sqlString = string.Format("DELETE FROM [Article] WHERE [ArticleId] IN ({0});", articleIdsString);

            List<Article> articles = new List<Article>();

            // Every row is loaded before the delete, each through a separate GetArticle call with
            // its own query, so that its categories are known for the recounts.
            foreach (int articleId in articleIds)
            {
                // An id with no row is skipped: it has no categories to recount.
                Article article = GetArticle(articleId);
                if (article != null)
                {
                    articles.Add(article);
                }
            }

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // One statement removes every listed id; result is its affected-row count, which
                // leaves out ids that had no row.
                result = query.ExecuteNonQuery(sqlString);

                // A category shared by several deleted articles is recounted once per article;
                // since each recount writes the absolute total, the repeats give the same value.
                foreach (Article article in articles)
                {
                    if (article.CategoryId > 0)
                    {
                        string updateCategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";

                        query.CreateParameter<int>("@CategoryId", article.CategoryId, DbType.Int32);

                        query.ExecuteNonQuery(updateCategorySql);
                    }

                    if (article.Level2CategoryId > 0)
                    {
                        string updateLevel2CategorySql = "UPDATE [ArticleCategory] SET [ArticleCount] = (SELECT COUNT(*) FROM [Article] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";

                        query.CreateParameter<int>("@Level2CategoryId", article.Level2CategoryId, DbType.Int32);

                        query.ExecuteNonQuery(updateLevel2CategorySql);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取文章信息
        /// </summary>
        /// <param name="articleId">文章编号</param>
        /// <returns>Article实体</returns>
        public Article GetArticle(int articleId)
        {
            Article article = null;

            // DeleteArticle and DeleteArticles treat a null result from this lookup as no such
            // row.
            string sqlString = "SELECT * FROM [Article] WHERE [ArticleId] = @ArticleId LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ArticleId", articleId, DbType.Int32);

                article = query.QueryForEntity<Article>(sqlString);
            }

            return article;
        }

        /// <summary>
        /// 获取文章信息
        /// </summary>
        /// <param name="sourceUrl">源地址</param>
        /// <returns>Article实体</returns>
        public Article GetArticle(string sourceUrl)
        {
            Article article = null;

            // If several rows share a SourceUrl, LIMIT 1 without ORDER BY returns one of them with
            // no defined choice.
            string sqlString = "SELECT * FROM [Article] WHERE [SourceUrl] = @SourceUrl LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<string>("@SourceUrl", sourceUrl, DbType.String);

                article = query.QueryForEntity<Article>(sqlString);
            }

            return article;
        }

        /// <summary>
        /// 获取最大的文章编号
        /// </summary>
        /// <returns>文章编号</returns>
        public int GetMaxArticleId()
        {
            int articleId = 0;

            // IFNULL turns the NULL that MAX gives on an empty table into 0.
            string sqlString = "SELECT IFNULL(MAX([ArticleId]), 0) FROM [Article]";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                articleId = query.ExecuteScalar<int>(sqlString);
            }

            return articleId;
        }

        /// <summary>
        /// 获取文章详细信息
        /// </summary>
        /// <param name="articleId">文章编号</param>
        /// <returns>文章详细信息</returns>
        public Article GetArticleDetail(int articleId)
        {
            Article article = null;

            string articleSql = "SELECT * FROM [Article] WHERE [ArticleId] = @ArticleId LIMIT 1";

            // PrevArticle is the row with the next higher id and NextArticle the one with the next
            // lower id. For ids 7, 10 and 12 and articleId 10, PrevArticle is 12 and NextArticle
            // is 7; at either end of the range the property stays unset.
            string prevArticleSql = "SELECT * FROM [Article] WHERE [ArticleId] > @ArticleId ORDER BY [ArticleId] ASC LIMIT 1";

            string nextArticleSql = "SELECT * FROM [Article] WHERE [ArticleId] < @ArticleId ORDER BY [ArticleId] DESC LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // All three statements share this one @ArticleId parameter.
                query.CreateParameter<int>("@ArticleId", articleId, DbType.Int32);

                using (var reader = query.ExecuteReader(articleSql))
                {
                    if (reader.Next)
                    {
                        article = new Article(reader);
                    }
                }

                // Neighbours are looked up only when the requested row exists; otherwise null is
                // returned.
                if (null != article)
                {
                    using (var reader = query.ExecuteReader(prevArticleSql))
                    {
                        if (reader.Next)
                        {
                            article.PrevArticle = new Article(reader);
                        }
                    }

                    using (var reader = query.ExecuteReader(nextArticleSql))
                    {
                        if (reader.Next)
                        {
                            article.NextArticle = new Article(reader);
                        }
                    }                    
                }
            }

            return article;
        }

        /// <summary>
        /// 获取最新文章列表
        /// </summary>
        /// <param name="number">返回的记录数</param>
        /// <returns>文章列表</returns>
        public List<Article> GetTopNewArticleList(int number)
        {
            List<Article> articleList = null;

            // number is formatted straight into LIMIT. In SQLite a negative limit means no upper
            // bound, and 0 returns no rows. Only the SampleFields columns are selected and are
            // read back with DataReaderFields.SampleFields.
            string sqlString = string.Format("SELECT {0} FROM [Article] ORDER BY [CreateTime] DESC LIMIT {1}", SampleFields, number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                articleList = query.QueryForEntityList<Article>(sqlString, DataReaderFields.SampleFields);
            }

            return articleList;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="articleIds">文章编号集合</param>
        /// <returns>文章列表</returns>
        public List<Article> GetArticleList(IEnumerable<int> articleIds)
        {
            List<Article> articleList = null;

            string articleIdsString = StringHelper.Join<int>(articleIds);

            // Rows come back newest CreateTime first, not in the order of articleIds, and an id
            // given twice yields only one row.
            string sqlString = string.Format("SELECT {1} FROM [Article] WHERE [ArticleId] IN ({0}) ORDER BY [CreateTime] DESC", articleIdsString, SampleFields);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                articleList = query.QueryForEntityList<Article>(sqlString, DataReaderFields.SampleFields);
            }

            return articleList;
        }       

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns>分页列表</returns>
        public List<Article> GetArticlePageList(PagerInfo pagerInfo)
        {
            List<Article> articleList = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // The pager builds the paged SELECT from these settings, with the highest
                // ArticleId first and only the SampleFields columns.
                query.QueryPager.TableName = "[Article]";
                query.QueryPager.PrimaryKey = "[ArticleId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.IsQueryCount = true;

                articleList = query.QueryPager.QueryForPageEntityList<Article>(DataReaderFields.SampleFields);
            }

            return articleList;
        }

        /// <summary>
        /// 获取分类分页列表
        /// </summary>
        /// <param name="categoryId">文章分类编号</param>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns>分页列表</returns>
        public List<Article> GetArticlePageList(int categoryId, PagerInfo pagerInfo)
        {
            List<Article> articleList = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // One categoryId matches articles filed under it at either level, and the single
                // @CategoryId parameter fills both places.
                string whereString = "([CategoryId] = @CategoryId OR [Level2CategoryId] = @CategoryId)";

                query.QueryPager.TableName = "[Article]";
                query.QueryPager.PrimaryKey = "[ArticleId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.WhereString = whereString;
                query.QueryPager.IsQueryCount = true;
                query.CreateParameter<int>("@CategoryId", categoryId, DbType.Int32);

                articleList = query.QueryPager.QueryForPageEntityList<Article>(DataReaderFields.SampleFields);
            }

            return articleList;
        }

        /// <summary>
        /// 搜索分页列表
        /// </summary>
        /// <param name="articleFilter">文章过滤器</param>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns>分页列表</returns>
        public List<Article> SearchArticlePageList(ArticleFilter articleFilter, PagerInfo pagerInfo)
        {
            List<Article> articleList = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.QueryPager.TableName = "[Article]";
                query.QueryPager.PrimaryKey = "[ArticleId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                // buildWhereString binds its parameters on this same query as a side effect. It
                // must therefore receive the query that runs the pager and be called before
                // QueryForPageEntityList.
                query.QueryPager.WhereString = buildWhereString(query, articleFilter);
                query.QueryPager.IsQueryCount = true;

                articleList = query.QueryPager.QueryForPageEntityList<Article>(DataReaderFields.SampleFields);
            }

            return articleList;
        }

        private string buildWhereString(SQLiteQuery query, ArticleFilter articleFilter)
        {
            string whereString = string.Empty;

            if (null != articleFilter.CategoryId)
            {
                whereString += "[CategoryId] = @CategoryId AND ";

                query.CreateParameter<int>("@CategoryId", articleFilter.CategoryId.Value, DbType.Int32);
            }

            if (null != articleFilter.Level2CategoryId)
            {
                whereString += "[Level2CategoryId] = @Level2CategoryId AND ";

                query.CreateParameter<int>("@Level2CategoryId", articleFilter.Level2CategoryId.Value, DbType.Int32);
            }

            if (null != articleFilter.EnableComment)
            {
                whereString += "[EnableComment] = @EnableComment AND ";

                query.CreateParameter<bool>("@EnableComment", articleFilter.EnableComment.Value, DbType.Boolean);
            }

            // Both time bounds are inclusive, and either one may be set alone.
            if (null != articleFilter.StartCreateTime)
            {
                whereString += "[CreateTime] >= @StartCreateTime AND ";

                query.CreateParameter<DateTime>("@StartCreateTime", articleFilter.StartCreateTime.Value, DbType.DateTime);
            }

            if (null != articleFilter.EndCreateTime)
            {
                whereString += "[CreateTime] <= @EndCreateTime AND ";

                query.CreateParameter<DateTime>("@EndCreateTime", articleFilter.EndCreateTime.Value, DbType.DateTime);
            }

            if (!string.IsNullOrEmpty(articleFilter.Keywords))
            {
                whereString += "([Title] LIKE @Keywords OR [Content] LIKE @Keywords) AND ";

                // The keyword is wrapped in % so it matches anywhere in Title or Content; a % or _
                // typed inside the keyword also acts as a LIKE wildcard.
                query.CreateParameter<string>("@Keywords", "%" + articleFilter.Keywords + "%", DbType.String);
            }

            whereString += "1 = 1";

            return whereString;
        }        

        /// <summary>
        /// 获取用以生成文本索引的文章列表
        /// </summary>
        /// <param name="number">返回的记录数</param>
        /// <returns>文章列表</returns>
        public List<Article> GetArticleListForTextIndex(int number)
        {
            List<Article> articleList = null;

            // The LEFT JOIN together with L.[TargetId] IS NULL keeps only articles that have no
            // TextIndexLog row of the article type. Results run from the lowest id up, at most
            // number rows per call.
            string sqlString = string.Format("SELECT A.* FROM [Article] AS A LEFT JOIN [TextIndexLog] AS L ON L.[Type] = @Type AND A.[ArticleId] = L.[TargetId] WHERE L.[TargetId] IS NULL ORDER BY [A].[ArticleId] ASC LIMIT {0}", number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // The type is stored as a byte value of TextIndexType.
                query.CreateParameter<Byte>("@Type", (byte)TextIndexType.Article, DbType.Byte);

                articleList = query.QueryForEntityList<Article>(sqlString);
            }

            return articleList;
        }

        /// <summary>
        /// 获取用以删除文本索引的文章编号列表
        /// </summary>
        /// <param name="number">返回的记录数</param>
        /// <returns>文章编号列表</returns>
        public List<int> GetArticleIdListToDeleteTextIndex(int number)
        {
            List<int> idList = new List<int>();

            // The reverse join picks TextIndexLog entries of the article type whose id no longer
            // exists in Article, lowest id first, at most number per call.
            string sqlString = string.Format("SELECT L.[TargetId] FROM [TextIndexLog] AS L LEFT JOIN [Article] AS A ON L.[TargetId] = A.[ArticleId] WHERE L.[Type] = @Type AND A.[ArticleId] IS NULL ORDER BY L.[TargetId] ASC LIMIT {0}", number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<Byte>("@Type", (byte)TextIndexType.Article, DbType.Int32);

                using (var reader = query.ExecuteReader(sqlString))
                {
                    while (reader.Next)
                    {
                        // Only the first column, TargetId, is read from each row.
                        idList.Add(reader.Get<int>(0));
                    }
                }
            }

            return idList;
        }

        /// <summary>
        /// Column list for the list and page queries. Every use pairs it with
        /// DataReaderFields.SampleFields for reading rows back, so the two go together when either
        /// changes.
        /// </summary>
        public readonly string SampleFields = "[ArticleId], [Title], [Brief], [CategoryId], [Level2CategoryId], [CreateTime], [UpdateTime], [EnableComment], [TotalComment]";
    }
}
