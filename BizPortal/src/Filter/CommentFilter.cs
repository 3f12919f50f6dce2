using System;

using BizPortal.Entity;

namespace BizPortal.Filter
{
    /// <summary>
    /// Comment search conditions; a null value matches all
    /// </summary>
    public class CommentFilter
    {
        public string Keywords { get; set; }

        public bool? Validated { get; set; }

        /// <summary>
        /// Part of the author's name or email
        /// </summary>
        public string Author { get; set; }

        public CommentBelongTypes? BelongType { get; set; }

        public DateTime? StartCreateTime { get; set; }

        public DateTime? EndCreateTime { get; set; }
    }
}
