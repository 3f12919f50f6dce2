// Stand-in for the SleepingTiger framework, written from this project's calls.
using System.Collections.Generic;
using System.Data;
using SleepingTiger.Model;

namespace SleepingTiger.DataAccess.SQLite
{
    /// <summary>
    /// Reads one page of a table on its query's connection and parameters, ordered by the
    /// primary key.
    /// </summary>
    public class QueryPager
    {
        private readonly SQLiteQuery query;

        internal QueryPager(SQLiteQuery query)
        {
            this.query = query;
        }

        public string TableName { get; set; }

        public string PrimaryKey { get; set; }

        public DataOrderType PKOrderType { get; set; }

        public string ResultFields { get; set; }

        public PagerInfo PagerInfo { get; set; }

        /// <summary>
        /// The condition without WHERE; empty selects all rows.
        /// </summary>
        public string WhereString { get; set; }

        /// <summary>
        /// When set, PagerInfo.RecordCount is first set to the number of matching rows.
        /// </summary>
        public bool IsQueryCount { get; set; }

        /// <summary>
        /// Reads page PagerInfo.PageIndex (1-based) of PagerInfo.PageSize rows.
        /// </summary>
        public XSQLiteDbReader ExecutePageReader()
        {
            string where = string.IsNullOrEmpty(WhereString) ? string.Empty : " WHERE " + WhereString;
            if (IsQueryCount)
            {
                PagerInfo.RecordCount = query.ExecuteScalar<int>("SELECT COUNT(*) FROM " + TableName + where);
            }

            query.CreateParameter<int>("@PagerPageSize", PagerInfo.PageSize, DbType.Int32);
            query.CreateParameter<int>("@PagerOffset", (PagerInfo.PageIndex - 1) * PagerInfo.PageSize, DbType.Int32);
            string order = PKOrderType == DataOrderType.Descending ? "DESC" : "ASC";
            return query.ExecuteReader(string.Format("SELECT {0} FROM {1}{2} ORDER BY {3} {4} LIMIT @PagerPageSize OFFSET @PagerOffset",
                ResultFields, TableName, where, PrimaryKey, order));
        }

        /// <summary>
        /// The rows of the page; args go to T's constructor after the reader.
        /// </summary>
        public List<T> QueryForPageEntityList<T>(params object[] args)
        {
            using (XSQLiteDbReader reader = ExecutePageReader())
            {
                return reader.ReadAll<T>(args);
            }
        }
    }
}
