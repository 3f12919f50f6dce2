/*
 * Holds one billboard slide row: the link it leads to, a picture path with its thumbnail path, and
 * SortOrder for placing it among the other slides. The reader constructor copies every column by
 * name, while the parameterless one leaves all values at their defaults for building a new slide.
 */
using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Slide of the billboard
    /// </summary>
    public class LanternSlide
    {
        public int SlideId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// Picture path
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Picture thumbnail path
        /// </summary>
        public string Thumb { get; set; }

        public int SortOrder { get; set; }

        public LanternSlide()
        {
        }

        public LanternSlide(XSQLiteDbReader reader)
        {
            SlideId = reader.Get<int>("SlideId");
            Name = reader.Get<string>("Name");
            Title = reader.Get<string>("Title");
            Link = reader.Get<string>("Link");
            Url = reader.Get<string>("Url");
            Thumb = reader.Get<string>("Thumb");
            SortOrder = reader.Get<int>("SortOrder");
        }
    }
}
