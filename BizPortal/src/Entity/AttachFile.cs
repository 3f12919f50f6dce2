using BizPortal.Common;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Attached file
    /// </summary>
    public class AttachFile
    {
        public int AttachId { get; set; }

        public string MD5 { get; set; }

        /// <summary>
        /// File size in bytes
        /// </summary>
        public int Size { get; set; }

        public string FileExt { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Virtual relative path of the file
        /// </summary>
        public string Path { get; set; }

        public AttachBelongTypes BelongType { get; set; }

        /// <summary>
        /// Target id, 0 for a temporary attachment
        /// </summary>
        public int TargetId { get; set; }

        /// <summary>
        /// Account that uploaded the file
        /// </summary>
        public string Account { get; set; }

        public AttachFile()
        {
        }

        public AttachFile(XSQLiteDbReader reader)
        {
            AttachId = reader.Get<int>("AttachId");
            MD5 = reader.Get<string>("MD5");
            Size = reader.Get<int>("Size");
            FileExt = reader.Get<string>("FileExt");
            Name = reader.Get<string>("Name");
            Path = reader.Get<string>("Path");
            BelongType = reader.Get<AttachBelongTypes>("BelongType");
            TargetId = reader.Get<int>("TargetId");
            Account = reader.Get<string>("Account");
        }
    }
}
