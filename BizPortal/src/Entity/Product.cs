/*
 * Carries a product row between the data access classes and their callers. The two-argument reader
 * constructor reads the list columns and snapshots them into Originality. The one-argument
 * constructor chains to it and then adds Detail, so list queries can leave the long text out.
 * Originality keeps the values as read, so they can be compared with the edited ones later.
 */
using System;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Product
    /// </summary>
    public class Product
    {
        public int ProductId { get; set; }

        public string Name { get; set; }

        public int CategoryId { get; set; }

        public int Level2CategoryId { get; set; }

        /// <summary>
        /// Thumbnail path
        /// </summary>
        public string Thumb { get; set; }

        /// <summary>
        /// Image path
        /// </summary>
        public string Logo { get; set; }

        public string Brief { get; set; }

        public string Detail { get; set; }

        public bool Recommend { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime PublicTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public bool EnableComment { get; set; }

        /// <summary>
        /// Number of validated comments
        /// </summary>
        public int TotalComment { get; set; }

        /// <summary>
        /// The values the row had when it was read, so that an update recounts the old categories
        /// </summary>
        public Product Originality { get; set; }

        public Product()
        {
        }

        /// <summary>
        /// Detail is read after the chained constructor has already taken the Originality snapshot,
        /// so Originality.Detail stays null even when the row has a Detail value.
        /// </summary>
        public Product(XSQLiteDbReader reader)
            : this(reader, DataReaderFields.SampleFields)
        {
            Detail = reader.Get<string>("Detail");
        }

        /// <summary>
        /// Reads only the columns of ProductDao.SampleFields
        /// </summary>
        public Product(XSQLiteDbReader reader, DataReaderFields fields)
        {
            ProductId = reader.Get<int>("ProductId");
            Name = reader.Get<string>("Name");
            Brief = reader.Get<string>("Brief");
            CategoryId = reader.Get<int>("CategoryId");
            Level2CategoryId = reader.Get<int>("Level2CategoryId");
            Thumb = reader.Get<string>("Thumb");
            Logo = reader.Get<string>("Logo");
            CreateTime = reader.Get<DateTime>("CreateTime");
            PublicTime = reader.Get<DateTime>("PublicTime");
            UpdateTime = reader.Get<DateTime>("UpdateTime");
            Recommend = reader.Get<bool>("Recommend");
            EnableComment = reader.Get<bool>("EnableComment");
            TotalComment = reader.Get<int>("TotalComment");
            // MemberwiseClone makes a shallow copy, so the snapshot shares its string instances
            // with this object. Its own Originality is null, because that property is still unset
            // when the copy is made.
            Originality = (Product)MemberwiseClone();
        }
    }
}
