using System;

namespace BizPortal.Filter
{
    /// <summary>
    /// Product search conditions; a null value matches all
    /// </summary>
    public class ProductFilter
    {
        public string Keywords { get; set; }

        public int? CategoryId { get; set; }

        public int? Level2CategoryId { get; set; }

        public DateTime? StartPublicTime { get; set; }

        public DateTime? EndPublicTime { get; set; }

        public bool? EnableComment { get; set; }

        public bool? Recommend { get; set; }
    }
}
