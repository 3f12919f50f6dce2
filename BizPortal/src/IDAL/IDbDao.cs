using SleepingTiger.Model;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Database management data access
    /// </summary>
    public interface IDbDao
    {
        string GetDatabaseVersion();

        double GetTimeIntervalBetweenAppAndDb();

        DatabaseInfo GetDataBaseInfo();
    }
}
