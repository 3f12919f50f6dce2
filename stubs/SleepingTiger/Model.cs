// Stand-in for the SleepingTiger framework, written from this project's calls.
namespace SleepingTiger.Model
{
    /// <summary>
    /// A page request (PageIndex is 1-based) and the number of rows that match it.
    /// </summary>
    public class PagerInfo
    {
        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public int RecordCount { get; set; }
    }

    /// <summary>
    /// Size and version of a database.
    /// </summary>
    public class DatabaseInfo
    {
        public long DataSize { get; set; }

        public long LogSize { get; set; }

        public string Version { get; set; }
    }
}
