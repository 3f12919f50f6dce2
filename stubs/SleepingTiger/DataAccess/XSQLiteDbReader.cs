// Stand-in for the SleepingTiger framework, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;

namespace SleepingTiger.DataAccess.SQLite
{
    /// <summary>
    /// Forward-only reader over the rows of one statement, converting SQLite's values to the
    /// types asked for.
    /// </summary>
    public class XSQLiteDbReader : IDisposable
    {
        private readonly SQLiteCommand command;
        private readonly SQLiteDataReader reader;

        internal XSQLiteDbReader(SQLiteCommand command, SQLiteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        /// <summary>
        /// Moves to the next row; false after the last.
        /// </summary>
        public bool Next
        {
            get { return reader.Read(); }
        }

        public T Get<T>(string column)
        {
            return Get<T>(reader.GetOrdinal(column));
        }

        public T Get<T>(int ordinal)
        {
            return ConvertValue<T>(reader.GetValue(ordinal));
        }

        public void Dispose()
        {
            reader.Dispose();
            command.Dispose();
        }

        internal static T ConvertValue<T>(object value)
        {
            if (value == null || value is DBNull)
            {
                return default(T);
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.ToObject(typeof(T), value);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        internal T CreateEntity<T>(params object[] args)
        {
            object[] ctorArgs = new object[args.Length + 1];
            ctorArgs[0] = this;
            args.CopyTo(ctorArgs, 1);
            return (T)Activator.CreateInstance(typeof(T), ctorArgs);
        }

        internal List<T> ReadAll<T>(object[] args)
        {
            List<T> list = new List<T>();
            while (Next)
            {
                list.Add(CreateEntity<T>(args));
            }
            return list;
        }
    }
}
