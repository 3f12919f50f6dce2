/*
 * Holds one attribute value of a product. ProductId ties it to its product and AttributeGroupId
 * ties it to the group that defines the attribute.
 */
using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Value of a product attribute
    /// </summary>
    public class ProductAttribute
    {
        /// <summary>
        /// 0 for a value not saved yet
        /// </summary>
        public int ProductAttributeId { get; set; }

        public int ProductId { get; set; }

        public int AttributeGroupId { get; set; }

        public string Value { get; set; }

        public ProductAttribute()
        {
        }

        /// <summary>
        /// Copies the four columns by name, so the reader's row must carry all of them.
        /// </summary>
        public ProductAttribute(XSQLiteDbReader reader)
        {
            ProductAttributeId = reader.Get<int>("ProductAttributeId");
            ProductId = reader.Get<int>("ProductId");
            AttributeGroupId = reader.Get<int>("AttributeGroupId");
            Value = reader.Get<string>("Value");
        }
    }
}
