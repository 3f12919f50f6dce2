// Stand-in for the SleepingTiger framework, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace SleepingTiger.DataAccess.SQLite
{
    /// <summary>
    /// One open connection to a SQLite database file. Every parameter created on it stays bound
    /// for each later statement that it runs.
    /// </summary>
    public class SQLiteQuery : IDisposable
    {
        private readonly SQLiteConnection connection;
        private readonly Dictionary<string, SQLiteParameter> parameters = new Dictionary<string, SQLiteParameter>();

        /// <summary>
        /// Opens the database file at dbFilePath.
        /// </summary>
        public SQLiteQuery(string dbFilePath)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = dbFilePath;
            connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            QueryPager = new QueryPager(this);
        }

        public QueryPager QueryPager { get; private set; }

        /// <summary>
        /// Adds the parameter, or replaces the one of the same name; null binds NULL.
        /// </summary>
        public void CreateParameter<T>(string name, T value, DbType dbType)
        {
            SQLiteParameter parameter = new SQLiteParameter(name, dbType);
            parameter.Value = (object)value ?? DBNull.Value;
            parameters[name] = parameter;
        }

        public int ExecuteNonQuery(string sql)
        {
            using (SQLiteCommand command = createCommand(sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public T ExecuteScalar<T>(string sql)
        {
            using (SQLiteCommand command = createCommand(sql))
            {
                return XSQLiteDbReader.ConvertValue<T>(command.ExecuteScalar());
            }
        }

        public XSQLiteDbReader ExecuteReader(string sql)
        {
            SQLiteCommand command = createCommand(sql);
            return new XSQLiteDbReader(command, command.ExecuteReader());
        }

        /// <summary>
        /// The first row, built through T's constructor that takes the reader; null when there is none.
        /// </summary>
        public T QueryForEntity<T>(string sql) where T : class
        {
            using (XSQLiteDbReader reader = ExecuteReader(sql))
            {
                return reader.Next ? reader.CreateEntity<T>() : null;
            }
        }

        /// <summary>
        /// Every row; args go to T's constructor after the reader.
        /// </summary>
        public List<T> QueryForEntityList<T>(string sql, params object[] args)
        {
            using (XSQLiteDbReader reader = ExecuteReader(sql))
            {
                return reader.ReadAll<T>(args);
            }
        }

        public Dictionary<TKey, T> QueryForEntityDictionary<TKey, T>(string sql, string keyColumn)
        {
            Dictionary<TKey, T> result = new Dictionary<TKey, T>();
            using (XSQLiteDbReader reader = ExecuteReader(sql))
            {
                while (reader.Next)
                {
                    result.Add(reader.Get<TKey>(keyColumn), reader.CreateEntity<T>());
                }
            }
            return result;
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        private SQLiteCommand createCommand(string sql)
        {
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            foreach (SQLiteParameter parameter in parameters.Values)
            {
                command.Parameters.Add(new SQLiteParameter(parameter.ParameterName, parameter.DbType) { Value = parameter.Value });
            }
            return command;
        }
    }
}
