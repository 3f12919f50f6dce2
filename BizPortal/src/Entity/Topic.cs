/*
 * Carries a topic row of a channel. The two-argument reader constructor reads the columns used for
 * lists. The one-argument constructor chains to it and then reads Keywords, Description, Content
 * and AppendCode, so its reader must hold those columns as well. Unlike Article and Product, no
 * Originality snapshot is kept here.
 */
using System;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Topic of a channel
    /// </summary>
    public class Topic
    {
        public long TopicId { get; set; }

        public string Title { get; set; }

        public string UrlName { get; set; }

        public string Keywords { get; set; }

        public string Description { get; set; }

        public int ChannelId { get; set; }

        public int SortOrder { get; set; }

        public string Content { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public bool EnableComment { get; set; }

        public string AppendCode { get; set; }

        /// <summary>
        /// Number of validated comments
        /// </summary>
        public int TotalComment { get; set; }

        public Topic()
        {
        }

        /// <summary>
        /// The chained constructor runs first, so the list columns are already set before the four
        /// longer text columns are read.
        /// </summary>
        public Topic(XSQLiteDbReader reader)
            : this(reader, DataReaderFields.SampleFields)
        {
            Keywords = reader.Get<string>("Keywords");
            Description = reader.Get<string>("Description");
            Content = reader.Get<string>("Content");
            AppendCode = reader.Get<string>("AppendCode");
        }

        /// <summary>
        /// Reads only the columns of TopicDao.SampleFields (the same as ChannelDao.SampleTopicFields)
        /// </summary>
        public Topic(XSQLiteDbReader reader, DataReaderFields fields)
        {
            TopicId = reader.Get<long>("TopicId");
            Title = reader.Get<string>("Title");
            UrlName = reader.Get<string>("UrlName");
            SortOrder = reader.Get<int>("SortOrder");
            ChannelId = reader.Get<int>("ChannelId");
            CreateTime = reader.Get<DateTime>("CreateTime");
            UpdateTime = reader.Get<DateTime>("UpdateTime");
            EnableComment = reader.Get<bool>("EnableComment");
            TotalComment = reader.Get<int>("TotalComment");
        }
    }
}
