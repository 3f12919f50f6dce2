/*
 * Holds the SQLite database value for the data layer in one static property, filled from
 * sys.config in the application base directory the first time the class is used and replaceable
 * through the setter or by calling ReloadConnectionString again.
 */
using System;
using System.Xml;
using System.IO;

namespace BizPortal.SQLiteDAL
{
    public class Config
    {
        private static string strSQLITE_CONNECTION_STRING;

        /// <summary>
        /// A missing file or node makes this throw, which surfaces as TypeInitializationException
        /// and leaves Config unusable for the rest of the AppDomain.
        /// </summary>
        static Config()
        {
            ReloadConnectionString();
        }

        public static string SQLITE_CONNECTION_STRING
        {
            get 
            {
                return Config.strSQLITE_CONNECTION_STRING; 
            }
            set 
            {
                Config.strSQLITE_CONNECTION_STRING = value; 
            }
        }

        public static void ReloadConnectionString()
        {
            //1 得到系统配置文件的路径
            string configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sys.config");
            //2 初始化配置xml文档
            XmlDocument configXml = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by sys.config are not fetched
            // during Load.
            configXml.XmlResolver = null;
            configXml.Load(configFilePath);
            XmlNode node = configXml.SelectSingleNode("configuration/Database/SQLite");
            // The stored value is a file path, not a key=value string: a relative entry is joined
            // to the base directory and an absolute one replaces it; a missing SQLite element
            // leaves node null and throws here.
            string sqliteDatabaseFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, node.InnerText);
            //3 把从配置文件读取的数据库连接字符串赋值给静态字段
            Config.SQLITE_CONNECTION_STRING = sqliteDatabaseFilePath;
        }
    }
}
