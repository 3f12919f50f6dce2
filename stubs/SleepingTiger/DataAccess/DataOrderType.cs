// Stand-in for the SleepingTiger framework, written from this project's calls.
namespace SleepingTiger.DataAccess
{
    /// <summary>
    /// Sort order of a paged query.
    /// </summary>
    public enum DataOrderType
    {
        Ascending,

        Descending
    }
}
