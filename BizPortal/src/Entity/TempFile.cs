using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Temporary uploaded file of an account
    /// </summary>
    public class TempFile
    {
        public TempFileTypes Type { get; set; }

        public string Account { get; set; }

        /// <summary>
        /// Virtual relative path of the file
        /// </summary>
        public string Path { get; set; }

        public TempFile()
        {
        }

        public TempFile(XSQLiteDbReader reader)
        {
            Type = reader.Get<TempFileTypes>("Type");
            Account = reader.Get<string>("Account");
            Path = reader.Get<string>("Path");
        }
    }
}
