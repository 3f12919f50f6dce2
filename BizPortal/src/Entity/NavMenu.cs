using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Navigation menu
    /// </summary>
    public class NavMenu
    {
        public int MenuId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// Parent menu id, 0 at the top level
        /// </summary>
        public int ParentMenuId { get; set; }

        /// <summary>
        /// Where the menu is shown, stored as one byte
        /// </summary>
        public byte Position { get; set; }

        public int SortOrder { get; set; }

        public NavMenu()
        {
        }

        public NavMenu(XSQLiteDbReader reader)
        {
            MenuId = reader.Get<int>("MenuId");
            Name = reader.Get<string>("Name");
            Title = reader.Get<string>("Title");
            Link = reader.Get<string>("Link");
            ParentMenuId = reader.Get<int>("ParentMenuId");
            Position = reader.Get<byte>("Position");
            SortOrder = reader.Get<int>("SortOrder");
        }
    }
}
