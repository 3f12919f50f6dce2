using System;
using System.IO;

using BizPortal.SQLiteDAL;

using SleepingTiger.DataAccess.SQLite;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BizPortal.Tests
{
    /// <summary>
    /// Gives each test a new database file made from the shipped BizPortal.sql.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        private readonly string dbFilePath = Path.Combine(Path.GetTempPath(), "BizPortal-" + Guid.NewGuid().ToString("N") + ".db");

        protected DatabaseTest()
        {
            Config.SQLITE_CONNECTION_STRING = dbFilePath;
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BizPortal.sql")));
        }

        /// <summary>
        /// Runs SQL that no DAO offers, such as setting a column that no DAO writes.
        /// </summary>
        protected static void Execute(string sql)
        {
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// Reads a value that no DAO returns, such as a text index log time.
        /// </summary>
        protected static T Scalar<T>(string sql)
        {
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                return query.ExecuteScalar<T>(sql);
            }
        }

        public void Dispose()
        {
            File.Delete(dbFilePath);
        }
    }
}
