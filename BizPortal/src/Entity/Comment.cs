using System;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Comment on a topic, an article, a product or the message board
    /// </summary>
    public class Comment
    {
        public long CommentId { get; set; }

        public string Content { get; set; }

        public CommentBelongTypes BelongType { get; set; }

        public int TargetId { get; set; }

        public string AuthorName { get; set; }

        public string AuthorEmail { get; set; }

        public bool Validated { get; set; }

        public DateTime CreateTime { get; set; }

        public string ReplyContent { get; set; }

        public DateTime ReplyTime { get; set; }

        /// <summary>
        /// The values the row had when it was read, so that an update recounts the old target
        /// </summary>
        public Comment Originality { get; set; }

        public Comment()
        {
        }

        public Comment(XSQLiteDbReader reader)
        {
            CommentId = reader.Get<long>("CommentId");
            Content = reader.Get<string>("Content");
            BelongType = reader.Get<CommentBelongTypes>("BelongType");
            TargetId = reader.Get<int>("TargetId");
            AuthorName = reader.Get<string>("AuthorName");
            AuthorEmail = reader.Get<string>("AuthorEmail");
            Validated = reader.Get<bool>("Validated");
            CreateTime = reader.Get<DateTime>("CreateTime");
            ReplyContent = reader.Get<string>("ReplyContent");
            ReplyTime = reader.Get<DateTime>("ReplyTime");
            Originality = (Comment)MemberwiseClone();
        }
    }
}
