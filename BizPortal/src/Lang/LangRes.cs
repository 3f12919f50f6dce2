/*
 * Exposes six language dictionaries, one per site area (front or manager) and layer (pages,
 * business logic, data access), plus one lookup method per dictionary. The static constructor
 * loads all six the first time any member of the class is touched, each by name through
 * LangManager with the culture fixed to "en". The lookup methods pass a key and their dictionary
 * to LangManager.GetLang, so that method decides how a missing key is handled.
 */
using BizPortal.Common;
using SleepingTiger.Lang;

namespace BizPortal.Lang
{
    /// <summary>
    /// Referred the language file
    /// </summary>
    public class LangRes
    {
        #region Base on the web portal front pages

        public static LangDictionary FrontUI { get; private set; }

        #endregion

        #region Base on the web portal manager pages

        public static LangDictionary ManagerUI { get; private set; }

        #endregion

        #region Language for the business logic layer (Front available)

        public static LangDictionary FrontCode { get; private set; }

        #endregion

        #region Language for the business logic layer (Background available)

        public static LangDictionary ManagerCode { get; private set; }

        #endregion

        #region Language for the data access layer (Front available)

        public static LangDictionary FrontOperation { get; private set; }

        #endregion

        #region Language for the data access layer (Background available)

        public static LangDictionary ManagerOperation { get; private set; }

        #endregion

        /// <summary>
        /// Runs once before first use; if any load throws, the runtime wraps it in a
        /// TypeInitializationException and every later access to LangRes fails as well.
        /// </summary>
        static LangRes()
        {
            // The resource set name passed to LangManager matches the property it fills.
            LangRes.FrontUI = new LangManager("FrontUI", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();

            LangRes.ManagerUI = new LangManager("ManagerUI", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();

            LangRes.FrontCode = new LangManager("FrontCode", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();

            LangRes.ManagerCode = new LangManager("ManagerCode", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();

            LangRes.FrontOperation = new LangManager("FrontOperation", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();

            LangRes.ManagerOperation = new LangManager("ManagerOperation", new System.Globalization.CultureInfo("en")).GetLangResourceFromCache();
        }

        /// <summary>
        /// Methods starting with Get read front dictionaries and those starting with Text read
        /// manager ones; no suffix means pages, 2 business logic, 3 data access.
        /// </summary>
        public static string Get(string name)
        {
            return LangManager.GetLang(name, FrontUI);
        }

        public static string Text(string name)
        {
            return LangManager.GetLang(name, ManagerUI);
        }

        public static string Get2(string name)
        {
            return LangManager.GetLang(name, FrontCode);
        }

        public static string Get3(string name)
        {
            return LangManager.GetLang(name, FrontOperation);
        }

        public static string Text2(string name)
        {
            return LangManager.GetLang(name, ManagerCode);
        }

        public static string Text3(string name)
        {
            return LangManager.GetLang(name, ManagerOperation);
        }
    }
}
