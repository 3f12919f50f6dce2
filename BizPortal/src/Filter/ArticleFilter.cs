using System;

namespace BizPortal.Filter
{
    /// <summary>
    /// Article search conditions; a null value matches all
    /// </summary>
    public class ArticleFilter
    {
        public int? CategoryId { get; set; }

        public int? Level2CategoryId { get; set; }

        public bool? EnableComment { get; set; }

        public DateTime? StartCreateTime { get; set; }

        public DateTime? EndCreateTime { get; set; }

        public string Keywords { get; set; }
    }
}
