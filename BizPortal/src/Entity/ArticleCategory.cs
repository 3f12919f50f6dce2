using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Article category
    /// </summary>
    public class ArticleCategory
    {
        public int CategoryId { get; set; }

        public string Name { get; set; }

        public string UrlName { get; set; }

        /// <summary>
        /// Parent category id, 0 at the top level
        /// </summary>
        public int ParentId { get; set; }

        public int SortOrder { get; set; }

        /// <summary>
        /// Number of articles in the category
        /// </summary>
        public int ArticleCount { get; set; }

        public ArticleCategory()
        {
        }

        public ArticleCategory(XSQLiteDbReader reader)
        {
            CategoryId = reader.Get<int>("CategoryId");
            Name = reader.Get<string>("Name");
            UrlName = reader.Get<string>("UrlName");
            ParentId = reader.Get<int>("ParentId");
            SortOrder = reader.Get<int>("SortOrder");
            ArticleCount = reader.Get<int>("ArticleCount");
        }
    }
}
