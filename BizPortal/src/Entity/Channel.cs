using System.Collections.Generic;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Channel, holding a list of topics
    /// </summary>
    public class Channel
    {
        public int ChannelId { get; set; }

        public string Name { get; set; }

        public string Keywords { get; set; }

        public string Description { get; set; }

        public int SortOrder { get; set; }

        /// <summary>
        /// The first topic in SortOrder
        /// </summary>
        public Topic FirstTopic { get; set; }

        /// <summary>
        /// The topics in SortOrder
        /// </summary>
        public List<Topic> SimpleTopicList { get; set; }

        public Channel()
        {
        }

        public Channel(XSQLiteDbReader reader)
        {
            ChannelId = reader.Get<int>("ChannelId");
            Name = reader.Get<string>("Name");
            Keywords = reader.Get<string>("Keywords");
            Description = reader.Get<string>("Description");
            SortOrder = reader.Get<int>("SortOrder");
        }
    }
}
