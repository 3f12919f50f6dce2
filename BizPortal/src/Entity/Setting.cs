using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Entity
{
    /// <summary>
    /// Site setting, stored as XML under its type name; settings classes derive from it
    /// </summary>
    public class Setting
    {
        public string Name { get; set; }

        /// <summary>
        /// Full name of the settings class
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The settings object as XML
        /// </summary>
        public string Data { get; set; }

        public Setting()
        {
        }

        public Setting(XSQLiteDbReader reader)
        {
            Name = reader.Get<string>("Name");
            Type = reader.Get<string>("Type");
            Data = reader.Get<string>("Data");
        }
    }
}
