using System;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Article
    /// </summary>
    public class Article
    {
        public int ArticleId { get; set; }

        public string Title { get; set; }

        public int CategoryId { get; set; }

        public int Level2CategoryId { get; set; }

        public string Brief { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// Address the article was taken from
        /// </summary>
        public string SourceUrl { get; set; }

        public bool EnableComment { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Number of validated comments
        /// </summary>
        public int TotalComment { get; set; }

        /// <summary>
        /// The article with the next larger id (filled by ArticleDao.GetArticleDetail)
        /// </summary>
        public Article PrevArticle { get; set; }

        /// <summary>
        /// The article with the next smaller id (filled by ArticleDao.GetArticleDetail)
        /// </summary>
        public Article NextArticle { get; set; }

        /// <summary>
        /// The values the row had when it was read, so that an update recounts the old categories
        /// </summary>
        public Article Originality { get; set; }

        public Article()
        {
        }

        public Article(XSQLiteDbReader reader)
            : this(reader, DataReaderFields.SampleFields)
        {
            Content = reader.Get<string>("Content");
            SourceUrl = reader.Get<string>("SourceUrl");
        }

        /// <summary>
        /// Reads only the columns of ArticleDao.SampleFields
        /// </summary>
        public Article(XSQLiteDbReader reader, DataReaderFields fields)
        {
            ArticleId = reader.Get<int>("ArticleId");
            Title = reader.Get<string>("Title");
            Brief = reader.Get<string>("Brief");
            CategoryId = reader.Get<int>("CategoryId");
            Level2CategoryId = reader.Get<int>("Level2CategoryId");
            CreateTime = reader.Get<DateTime>("CreateTime");
            UpdateTime = reader.Get<DateTime>("UpdateTime");
            EnableComment = reader.Get<bool>("EnableComment");
            TotalComment = reader.Get<int>("TotalComment");
            Originality = (Article)MemberwiseClone();
        }
    }
}
