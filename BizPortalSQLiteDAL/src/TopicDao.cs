/*
 * Reads and writes rows of the SQLite Topic table: inserts, updates and deletes, lookups by id or
 * URL name, per-channel lists, and paged or filtered pages. Each method opens its own SQLiteQuery
 * on Config.SQLITE_CONNECTION_STRING and disposes it before returning. List and page methods
 * select only the SampleFields columns and build each Topic with DataReaderFields.SampleFields,
 * while single-row lookups select every column and use the full Topic constructor. Filtered paging
 * goes through buildWhereString, which adds its parameters to the same query whose QueryPager then
 * reads the page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using SleepingTiger.Common;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;
using SleepingTiger.Model;

using BizPortal.Entity;
using BizPortal.Filter;
using BizPortal.IDAL;

namespace BizPortal.SQLiteDAL
{
    /// <summary>
    /// 数据库操作方法
    /// </summary>
    public class TopicDao : ITopicDao
    {
        /// <summary>
        /// Column list for list views; rows read with DataReaderFields.SampleFields rely on these columns
        /// being present.
        /// </summary>
        public readonly string SampleFields = "[TopicId], [Title], [UrlName], [SortOrder], [ChannelId], [CreateTime], [UpdateTime], [EnableComment], [TotalComment]";
        
        #region ITopicDao 成员

        /// <summary>
        /// Returns the new TopicId, or 0 if no row was inserted.
        /// </summary>
        public int InsertTopic(Topic topic)
        {
            int topicId = 0;
            string sql = "INSERT INTO [Topic]" +
                          "([Title], [UrlName], [Keywords], [Description], [ChannelId], [SortOrder], [Content], [UpdateTime], [EnableComment], [AppendCode]) " +
                          "VALUES (" +
                          "@Title, @UrlName, @Keywords, @Description, @ChannelId, @SortOrder, @Content, @UpdateTime, @EnableComment, @AppendCode" +
                          ")";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<long>("@TopicId", topic.TopicId, DbType.Int64);
                query.CreateParameter<string>("@Title", topic.Title, DbType.String);
                query.CreateParameter<string>("@UrlName", topic.UrlName, DbType.String);
                query.CreateParameter<string>("@Keywords", topic.Keywords, DbType.String);
                query.CreateParameter<string>("@Description", topic.Description, DbType.String);
                query.CreateParameter<int>("@ChannelId", topic.ChannelId, DbType.Int32);
                query.CreateParameter<int>("@SortOrder", topic.SortOrder, DbType.Int32);
                query.CreateParameter<string>("@Content", topic.Content, DbType.String);
                query.CreateParameter<DateTime>("@CreateTime", topic.CreateTime, DbType.DateTime);
                // A new topic's stored UpdateTime is DateTime.MinValue; UpdateTopic later replaces
                // it with the database clock.
                query.CreateParameter<DateTime>("@UpdateTime", DateTime.MinValue, DbType.DateTime);
                query.CreateParameter<bool>("@EnableComment", topic.EnableComment, DbType.Boolean);
                query.CreateParameter<string>("@AppendCode", topic.AppendCode, DbType.String);
                
                topicId = query.ExecuteNonQuery(sql);
                if (topicId > 0)
                {
                    // last_insert_rowid() is per connection in SQLite, so it is read on the same
                    // query right after the insert; the row count (1) is overwritten by the id.
                    topicId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");
                }
            }

            return topicId;
        }

        /// <summary>
        /// Rewrites all editable columns of one topic by TopicId and returns that id as int on
        /// success, or 0 when no row matched.
        /// </summary>
        public int UpdateTopic(Topic topic)
        {
            int topicId = 0;
            // UpdateTime is set by SQLite to the current local time, not taken from the topic
            // object, and CreateTime is left untouched.
            string sql = @"
UPDATE [Topic] SET 
    [Title] = @Title, 
    [UrlName] = @UrlName,
    [Keywords] = @Keywords, 
    [Description] = @Description, 
    [ChannelId] = @ChannelId, 
    [SortOrder] = @SortOrder, 
    [Content] = @Content,
    [UpdateTime] = DATETIME(CURRENT_TIMESTAMP,'localtime'),
    [EnableComment] = @EnableComment,
    [AppendCode] = @AppendCode
WHERE [TopicId] = @TopicId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<long>("@TopicId", topic.TopicId, DbType.Int64);
                query.CreateParameter<string>("@Title", topic.Title, DbType.String);
                query.CreateParameter<string>("@UrlName", topic.UrlName, DbType.String);
                query.CreateParameter<string>("@Keywords", topic.Keywords, DbType.String);
                query.CreateParameter<string>("@Description", topic.Description, DbType.String);
                query.CreateParameter<int>("@ChannelId", topic.ChannelId, DbType.Int32);
                query.CreateParameter<int>("@SortOrder", topic.SortOrder, DbType.Int32);
                query.CreateParameter<string>("@Content", topic.Content, DbType.String);
                query.CreateParameter<bool>("@EnableComment", topic.EnableComment, DbType.Boolean);
                query.CreateParameter<string>("@AppendCode", topic.AppendCode, DbType.String);

                int result = query.ExecuteNonQuery(sql);
                if (result > 0)
                {
                    // Convert.ToInt32 throws OverflowException if the long TopicId exceeds
                    // int.MaxValue.
                    topicId = Convert.ToInt32(topic.TopicId);
                }
            }

            return topicId;
            
        }

        /// <summary>
        /// 删除话题
        /// </summary>
        /// <param name="topicId">唯一编号</param>
        /// <returns>成功则返回删除的话题数量，否则返回0</returns>
        public int DeleteTopic(int topicId)
        {
            int ret = 0;
            string sql = "DELETE FROM [Topic] WHERE [TopicId] = @TopicId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@TopicId", topicId, DbType.Int32);
                // Returns the affected count: 1 when the id existed, 0 otherwise.
                ret = query.ExecuteNonQuery(sql);
            }

            return ret;
        }
        
        /// <summary>
        /// 删除话题
        /// </summary>
        /// <param name="topicIds">整数集合</param>
        /// <returns>成功则返回删除的话题数量，否则返回0</returns>
        public int DeleteTopics(IEnumerable<int> topicIds)
        {
            int ret = 0;
            // The integer ids are joined by the Join extension and placed straight into the IN
            // list; this statement binds no parameters.
            string ids = topicIds.Join();

            string sql = string.Format("DELETE FROM [Topic] WHERE [TopicId] IN ({0});", ids);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // Returns how many of the listed ids matched rows; e.g. ids 3, 4 and 99 with only
                // 3 and 4 present gives 2.
                ret = query.ExecuteNonQuery(sql);
            }

            return ret;
        }

        /// <summary>
        /// 按编号获取话题
        /// </summary>
        /// <param name="topicId">话题于数据库中的唯一编号</param>
        /// <returns>Topic</returns>
        public Topic GetTopic(int topicId)
        {
            Topic topic = null;
            string sql = "SELECT * FROM [Topic] WHERE [TopicId] = @TopicId LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<int>("@TopicId", topicId, DbType.Int32);

                // 执行读取
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        // The query selects every column, so the full Topic constructor is used
                        // here.
                        topic = new Topic(reader);
                    }
                }
            }

            return topic;
        }

        /// <summary>
        /// 按简略名获取话题
        /// </summary>
        /// <param name="urlName">话题URL上显示的简略名称</param>
        /// <returns>Topic</returns>
        public Topic GetTopic(string urlName)
        {
            Topic topic = null;
            // Only the first row with this UrlName is read because of LIMIT 1; the result stays
            // null when none matches.
            string sql = "SELECT * FROM [Topic] WHERE [UrlName] = @UrlName LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@UrlName", urlName, DbType.String);
                // 执行读取
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        topic = new Topic(reader);
                    }
                }
            }

            return topic;
        }

        /// <summary>
        /// 获取话题简单列表
        /// </summary>
        /// <param name="channelId">栏目编号</param>
        /// <returns>List of Topic</returns>
        public List<Topic> GetSimpleTopicList(int channelId)
        {
            List<Topic> topicList = new List<Topic>();
            // Only SampleFields are read, so Content, Keywords, Description and AppendCode are not
            // loaded into these Topic objects.
            string sql = string.Format("SELECT {0} FROM [Topic] WHERE [ChannelId] = @ChannelId ORDER BY [SortOrder] ASC", SampleFields);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ChannelId", channelId, DbType.Int32);

                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    while (reader.Next)
                    {
                        Topic topic = new Topic(reader, DataReaderFields.SampleFields);
                        topicList.Add(topic);
                    }
                }
            }

            return topicList;
        }

        /// <summary>
        /// Get Topic list according to the specified channel
        /// </summary>
        /// <param name="channelId">channel id</param>
        /// <returns>List of Topic</returns>
        public List<Topic> GetTopicList(int channelId)
        {
            List<Topic> topicList = new List<Topic>();
            // Same SQL and mapping as GetSimpleTopicList, so both return the same list for a given
            // channel.
            string sql = string.Format("SELECT {0} FROM [Topic] WHERE [ChannelId] = @ChannelId ORDER BY [SortOrder] ASC", SampleFields);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ChannelId", channelId, DbType.Int32);

                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    while (reader.Next)
                    {
                        Topic topic = new Topic(reader, DataReaderFields.SampleFields);
                        topicList.Add(topic);
                    }
                }
            }

            return topicList;
        }

        /// <summary>
        /// 获取话题分页列表
        /// </summary>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns>List of Topic</returns>
        public List<Topic> GetTopicPageList(PagerInfo pagerInfo)
        {
            List<Topic> topicList = new List<Topic>();

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // All QueryPager properties are set before ExecutePageReader runs; pages are
                // ordered by TopicId descending, newest first.
                query.QueryPager.TableName = "[Topic]";
                query.QueryPager.PrimaryKey = "[TopicId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.IsQueryCount = true;

                using (XSQLiteDbReader reader = query.QueryPager.ExecutePageReader())
                {
                    while (reader.Next)
                    {
                        Topic topic = new Topic(reader, DataReaderFields.SampleFields);
                        topicList.Add(topic);
                    }
                }
            }

            return topicList;
        }

        public List<Topic> SearchTopicPageList(TopicFilter topicFilter, PagerInfo pagerInfo)
        {
            List<Topic> topicList = new List<Topic>();

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.QueryPager.TableName = "[Topic]";
                query.QueryPager.PrimaryKey = "[TopicId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                // buildWhereString has to run on this same query, because it adds the parameters
                // its WHERE text refers to.
                query.QueryPager.WhereString = buildWhereString(query, topicFilter);
                query.QueryPager.IsQueryCount = true;

                using (XSQLiteDbReader reader = query.QueryPager.ExecutePageReader())
                {
                    while (reader.Next)
                    {
                        Topic topic = new Topic(reader, DataReaderFields.SampleFields);
                        topicList.Add(topic);
                    }
                }
            }

            return topicList;
        }

        private string buildWhereString(SQLiteQuery query, TopicFilter topicFilter)
        {
            string whereString = string.Empty;
            if (!string.IsNullOrEmpty(topicFilter.Keywords))
            {
                // One parameter is matched against four columns; the surrounding % makes it a
                // substring match, and any % or _ in the keywords also acts as a LIKE wildcard.
                whereString = "([Title] LIKE @SearchKeywords OR [Keywords] LIKE @SearchKeywords OR [Description] LIKE @SearchKeywords OR [Content] LIKE @SearchKeywords) AND ";
                query.CreateParameter<string>("@SearchKeywords", "%" + topicFilter.Keywords + "%", DbType.String);
            }

            // A null ChannelId or EnableComment adds no condition for that column.
            if (topicFilter.ChannelId != null)
            {
                whereString += "[ChannelId] = @ChannelId AND ";
                query.CreateParameter<int>("@ChannelId", topicFilter.ChannelId.Value, DbType.Int32);
            }

            if (topicFilter.EnableComment != null)
            {
                whereString += "[EnableComment] = @EnableComment AND ";
                query.CreateParameter<bool>("@EnableComment", topicFilter.EnableComment.Value, DbType.Boolean);
            }

            whereString = whereString + "1 = 1";

            return whereString;
        }

        #endregion ITopicDao 成员
    }
}
