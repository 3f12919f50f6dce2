// Stand-in for the SleepingTiger framework, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SleepingTiger.Lang
{
    /// <summary>
    /// The texts of one language resource, by name.
    /// </summary>
    public class LangDictionary : Dictionary<string, string>
    {
    }

    /// <summary>
    /// Loads the resource file Lang/&lt;culture&gt;/&lt;name&gt;.xml of the application folder,
    /// holding &lt;lang&gt;&lt;add key="…" value="…" /&gt;&lt;/lang&gt;.
    /// </summary>
    public class LangManager
    {
        private static readonly Dictionary<string, LangDictionary> cache = new Dictionary<string, LangDictionary>();

        private readonly string filePath;

        public LangManager(string name, CultureInfo culture)
        {
            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", culture.Name, name + ".xml");
        }

        /// <summary>
        /// The resource, loaded once; a missing file gives an empty dictionary.
        /// </summary>
        public LangDictionary GetLangResourceFromCache()
        {
            lock (cache)
            {
                LangDictionary dic;
                if (!cache.TryGetValue(filePath, out dic))
                {
                    dic = new LangDictionary();
                    if (File.Exists(filePath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(filePath);
                        foreach (XmlElement node in xmlDoc.SelectNodes("lang/add"))
                        {
                            dic[node.GetAttribute("key")] = node.GetAttribute("value");
                        }
                    }
                    cache.Add(filePath, dic);
                }
                return dic;
            }
        }

        /// <summary>
        /// The text for name, or name itself where the resource has none.
        /// </summary>
        public static string GetLang(string name, LangDictionary dic)
        {
            string text;
            return dic.TryGetValue(name, out text) ? text : name;
        }
    }
}
