/*
 * Holds one product attribute group row. The reader constructor copies all five columns by name,
 * and Type comes back as a single byte whose values this code does not define.
 */
using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Product attribute group
    /// </summary>
    public class AttributeGroup
    {
        public int AttributeGroupId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Attribute type, stored as one byte
        /// </summary>
        public byte Type { get; set; }

        public int SortOrder { get; set; }

        public AttributeGroup()
        {
        }

        /// <summary>
        /// The reader must be on a row that has every column read below, because each value is
        /// fetched by its column name.
        /// </summary>
        public AttributeGroup(XSQLiteDbReader reader)
        {
            AttributeGroupId = reader.Get<int>("AttributeGroupId");
            Name = reader.Get<string>("Name");
            Title = reader.Get<string>("Title");
            Type = reader.Get<byte>("Type");
            SortOrder = reader.Get<int>("SortOrder");
        }
    }
}
