/*
 * Reports facts about the SQLite database for administration: the engine version, the size of the
 * database file, and a time offset between application and database that is always zero.
 */
using System;
using System.Data.SQLite;
using System.IO;
using SleepingTiger.Model;
using SleepingTiger.DataAccess.SQLite;
using BizPortal.IDAL;

namespace BizPortal.SQLiteDAL {
    /// <summary>
    /// 数据库管理数据访问类。
    /// </summary>
    public class DbDao : IDbDao {
        #region IDbDao 成员
        #region 数据库相关

        /// <summary>
        /// The text is "SQLite " followed by the engine version that SQLiteConnection.SQLiteVersion
        /// reports.
        /// </summary>
        public string GetDatabaseVersion() {
            string version;
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                version = "SQLite " + SQLiteConnection.SQLiteVersion;
            }

            return version;
        }

        public double GetTimeIntervalBetweenAppAndDb() {
            return 0;
        }

        public DatabaseInfo GetDataBaseInfo() {
            DatabaseInfo dbInfo = new DatabaseInfo();

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                // The configured connection string is used directly as the file path. DataSize is
                // set only when a file exists at that path, and LogSize is fixed at 0.
                string dbFilePath = Config.SQLITE_CONNECTION_STRING;
                FileInfo dbFileInfo = new FileInfo(dbFilePath);
                if (dbFileInfo.Exists) {
                    dbInfo.DataSize = dbFileInfo.Length;
                }

                dbInfo.LogSize = 0;
                dbInfo.Version = "SQLite " + SQLiteConnection.SQLiteVersion;
            }

            return dbInfo;
        }

        #endregion
        #endregion
    }
}
