// Stand-in for the SleepingTiger framework, written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SleepingTiger.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// The items, comma-separated.
        /// </summary>
        public static string Join<T>(this IEnumerable<T> items)
        {
            return string.Join(",", items);
        }
    }

    public static class LogHelper
    {
        private static readonly object writeLock = new object();

        /// <summary>
        /// Appends the time and the exception to error.log in the application folder.
        /// </summary>
        public static void WriteLog(Exception ex)
        {
            lock (writeLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex + Environment.NewLine);
            }
        }
    }

    public static class XMLHelper
    {
        public static string SerializeClass<T>(T obj)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T DeSerializeClass<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    public static class PathHelper
    {
        /// <summary>
        /// Joins a relative path, which may begin with a separator, to a folder.
        /// </summary>
        public static string PathCombile(string folder, string path)
        {
            return Path.Combine(folder, path.TrimStart('/', '\\'));
        }
    }

    public static class Globals
    {
        /// <summary>
        /// The application's web root: "/" outside a web server.
        /// </summary>
        public static string RelativeWebRoot
        {
            get { return "/"; }
        }
    }
}
