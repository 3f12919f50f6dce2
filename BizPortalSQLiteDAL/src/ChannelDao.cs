/*
 * Stores and loads portal channels in a SQLite database. Each method opens its own SQLiteQuery on
 * the value held by Config, binds named parameters and disposes the query before returning, so no
 * connection or transaction spans two calls. Insert, update and delete report their outcome as a
 * number (new id, updated id or affected rows), with 0 meaning nothing changed. GetAllChannelList
 * is the only method that also loads related data, attaching each channel's topics through further
 * queries on the same query object.
 */
using System;
using System.Collections.Generic;
using System.Data;

using SleepingTiger.Common;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;

using BizPortal.Common;
using BizPortal.Entity;
using BizPortal.IDAL;

namespace BizPortal.SQLiteDAL
{
    /// <summary>
    /// 数据层的频道数据访问实现(需要使用事务接口的方法,最好留给接口实现类,也就是业务层实现,这样方便所有上层调用时,保证事务安全)
    /// </summary>
    public class ChannelDao : IChannelDao
    {
        /// <summary>
        /// Column list for the lighter topic queries in GetAllChannelList; it is paired with
        /// DataReaderFields.ChannelTopicList when those Topic objects are built, so only these
        /// columns feed them.
        /// </summary>
        public readonly string SampleTopicFields = "[TopicId], [Title], [UrlName], [SortOrder], [ChannelId], [CreateTime], [UpdateTime], [EnableComment], [TotalComment]";

        #region IChannelDao 成员

        public int InsertChannel(Channel channel)
        {
            int channelId = 0;
            string sqlCommand = "INSERT INTO [Channel]([Name], [Keywords], [Description], [SortOrder]) VALUES (@Name, @Keywords, @Description, @SortOrder)";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter("@Name", channel.Name, DbType.String);
                query.CreateParameter("@Keywords", channel.Keywords, DbType.String);
                query.CreateParameter("@Description", channel.Description, DbType.String);
                query.CreateParameter("@SortOrder", channel.SortOrder, DbType.Int32);

                // The affected-row count is parked in channelId; a zero count skips the id lookup,
                // so a failed insert returns 0.
                channelId = query.ExecuteNonQuery(sqlCommand);
                // SQLite's last_insert_rowid() reports the latest insert on the current
                // connection, so it is read through the same query object before disposal; after a
                // one-row insert the count of 1 is replaced by the new ChannelId.
                if (channelId > 0)
                {
                    //SQLite的最大缺陷在解决自动取回主键的方法的变化（事实上，是有些规范更混乱了）
                    //以前可以执行 SELECT @@IDENTITY 来获取，现在不行了
                    //用 SELECT last_insert_rowid() 才行

                    channelId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");
                }
            }
            return channelId;
        }

        public int UpdateChannel(Channel channel)
        {
            int channelId = 0;
            string sqlCommand = "UPDATE [Channel] SET [Name] = @Name, [Keywords] = @Keywords, [Description] = @Description, [SortOrder] = @SortOrder WHERE [ChannelId] = @ChannelId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<long>("@ChannelId", channel.ChannelId, DbType.Int64);
                query.CreateParameter("@Name", channel.Name, DbType.String);
                query.CreateParameter("@Keywords", channel.Keywords, DbType.String);
                query.CreateParameter("@Description", channel.Description, DbType.String);
                query.CreateParameter("@SortOrder", channel.SortOrder, DbType.Int32);

                int result = query.ExecuteNonQuery(sqlCommand);
                if (result > 0)
                {
                    // The result echoes the entity's own id rather than a value from the database:
                    // updating channel 7 returns 7 if a row matched and 0 if none did;
                    // Convert.ToInt32 throws OverflowException for ids above Int32.MaxValue.
                    channelId = Convert.ToInt32(channel.ChannelId);
                }
            }
            return channelId;
        }

        public int DeleteChannel(int channelId)
        {
            int result = 0;
            string sqlCommand = "DELETE FROM [Channel] WHERE [ChannelId] = @ChannelId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter("@ChannelId", channelId, DbType.Int32);
                // Returns the number of rows removed, so 1 for an existing channel and 0 for an
                // unknown id.
                result = query.ExecuteNonQuery(sqlCommand);
            }
            return result;
        }

        public Channel GetChannel(int channelId)
        {
            Channel channel = null;
            string sqlCommand = "SELECT * FROM [Channel] WHERE [ChannelId] = @ChannelId LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter("@ChannelId", channelId, DbType.Int32);
                using (XSQLiteDbReader reader = query.ExecuteReader(sqlCommand))
                {
                    // Only the first row is read; an unknown id leaves channel null, which callers
                    // must expect.
                    if (reader.Next)
                    {
                        channel = new Channel(reader);
                    }
                }
            }
            return channel;
        }

        public List<Channel> GetAllChannelList()
        {
            List<Channel> channelList = new List<Channel>();
            string sqlCommandString = "SELECT * FROM [Channel] ORDER BY [SortOrder] ASC";
            string sqlCommandFirstTopic = String.Format("SELECT {0} FROM [Topic] WHERE [ChannelId] = @ChannelId ORDER BY [SortOrder] ASC LIMIT 1", SampleTopicFields);
            string sqlCommandTopicList = String.Format("SELECT {0} FROM [Topic] WHERE [ChannelId] = @ChannelId ORDER BY [SortOrder] ASC", SampleTopicFields);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // All channels are read and this reader is disposed before any topic query starts,
                // so the per-channel queries on the same query object never run while it is open.
                using (XSQLiteDbReader reader = query.ExecuteReader(sqlCommandString))
                {
                    while (reader.Next)
                    {
                        Channel channel = new Channel(reader);
                        //重要
                        channelList.Add(channel);
                    }
                }

                foreach (Channel channel in channelList)
                {
                    //重要
                    query.CreateParameter("@ChannelId", channel.ChannelId, DbType.Int32);

                    // Two queries run per channel, so N channels cost 1 + 2N queries (3 channels
                    // run 7). FirstTopic is the topic with the lowest SortOrder, the same row that
                    // heads SimpleTopicList; for a channel with no topics it is not assigned here.
                    using(XSQLiteDbReader reader = query.ExecuteReader(sqlCommandFirstTopic))
                    {
                        if(reader.Next)
                        {
                            Topic topic = new Topic(reader, DataReaderFields.ChannelTopicList);
                            channel.FirstTopic = topic;
                        }
                    }

                    using (XSQLiteDbReader reader = query.ExecuteReader(sqlCommandTopicList))
                    {
                        // The list is created before reading, so every returned channel has a
                        // non-null SimpleTopicList, empty when the channel has no topics.
                        channel.SimpleTopicList = new List<Topic>();
                        while (reader.Next)
                        {
                            Topic topic = new Topic(reader, DataReaderFields.ChannelTopicList);
                            channel.SimpleTopicList.Add(topic);
                        }
                    }
                }
            }
            return channelList;
        }

        #endregion
    }
}
