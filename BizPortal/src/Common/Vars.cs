using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using System.IO;

using BizPortal.Common;
using BizPortal.Lang;
using SleepingTiger.Common;

namespace BizPortal.Common
{
    /// <summary>
    /// Global Variables
    /// </summary>
    public class Vars
    {
        #region Some site information

        /// <summary>
        /// Currently used the release of language
        /// </summary>
        public static readonly string CurrentLangName = "en";

        /// <summary>
        /// Default skin directory name
        /// </summary>
        public static string DEFAULT_SKIN_DIR { get; private set; }

        /// <summary>
        /// Edit module path
        /// </summary>
        public static string EDITOR_MODULE_ROOT { get; private set; }

        /// <summary>
        /// The default editor directory name
        /// (See 'Modules/Editor/Skin' image directory names, currently only supports a directory in use, you need specific solutions to the back)
        /// </summary>
        public static string DEFAULT_EDITOR_DIR { get; private set; }

        #endregion

        #region File upload

        /// <summary>
        /// Thumbnail file save directory
        /// </summary>
        public static string PRODUCT_THUMB_IMAGE_DIRECTORY_NAME { get; private set; }

        /// <summary>
        /// Image file save directory
        /// </summary>
        public static string PRODUCT_LOGO_IMAGE_DIRECTORY_NAME { get; private set; }

        /// <summary>
        /// Attachment file save directory
        /// </summary>
        public static string PRODUCT_ATTACH_FILE_DIRECTORY_NAME { get; private set; }

        /// <summary>
        /// The original picture in the billboard directory
        /// </summary>
        public static string PRODUCT_LANTERN_SLIDE_IMAGE_DIRECTORY_NAME { get; private set; }

        /// <summary>
        /// The picture thumbnail directory in the billboard
        /// </summary>
        public static string PRODUCT_LANTERN_SLIDE_THUMB_DIRECTORY_NAME { get; private set; }

        /// <summary>
        ///Maximum width of the picture thumbnail in the billboard (in pixels)
        /// </summary>
        public static int PRODUCT_LANTERN_SLIDE_THUMB_MAX_WIDTH { get; private set; }

        /// <summary>
        /// Maximum height of the picture thumbnail in the billboard (in pixels)
        /// </summary>
        public static int PRODUCT_LANTERN_SLIDE_THUMB_MAX_HEIGHT { get; private set; }

        /// <summary>
        /// Maximum width of the picture thumbnail (in pixels)
        /// </summary>
        public static int PRODUCT_THUMB_MAX_WIDTH { get; private set; }

        /// <summary>
        /// Maximum height of the picture thumbnail (in pixels)
        /// </summary>
        public static int PRODUCT_THUMB_MAX_HEIGHT { get; private set; }

        #endregion

        #region Sys.config

        /// <summary>
        /// Authorization manager background cookies of the key, the value is read from the appSettings. If the setting does not exist, the default is "BIZ_PORTAL_ADMIN".
        /// Setting name is AuthAdminCookieKey
        /// </summary>
        public static string AUTH_ADMIN_COOKIE_KEY { get; private set; }

        /// <summary>
        /// Encryption password key, only to protect user password is not obtained. If the setting does not exist, a placeholder default is used.
        /// Configured in the appSettings
        /// Setting name is DESCryptoKey
        /// </summary>
        public static string DES_CRYPTO_KEY { get; private set; }

        /// <summary>
        /// Encryption password vector, only to protect user password is not obtained. If the setting does not exist, a placeholder default is used.
        /// Configured in the appSettings
        /// Setting name is DESCryptoIV
        /// </summary>
        public static string DES_CRYPTO_IV { get; private set; }

        /// <summary>
        /// Is open text index background thread (default true is used to process the pending text indexes, used to generation)
        /// Configurations using the configuration file sys.config
        /// Configuration Node is / configuration / TextIndex / OpenBackgroundThread (1: Open, 0: Shut down)
        /// </summary>
        public static bool IS_OPEN_TEXT_INDEX_WORKER_THREAD { get; private set; }

        /// <summary>
        /// Index file save path must end with a backslash. For example: "D: \ pool \ " or "\ pool \ ", if it is only a path,
        /// Which compares the local machine BaseDirectory, the front takes into account "\"
        /// Configurations using the configuration file sys.config
        /// Configuration Node is / configuration / TextIndex / Directory
        /// </summary>
        public static string TEXT_INDEX_FILE_DIRECTORY { get; private set; }

        #endregion

        #region Language List

        /// <summary>
        /// Language List
        /// Composition Key: language code, Value: language name
        /// </summary>
        public static Dictionary<string, string> LangNameDic { get; private set; }

        #endregion
        /// <summary>
        /// If anything here throws (for example, sys.config is missing), every later access to Vars
        /// throws TypeInitializationException for the rest of the app domain's life.
        /// </summary>
        static Vars()
        {
            DEFAULT_SKIN_DIR = "Default";
            // Concatenated once, when Vars is first used. A later change to
            // Globals.RelativeWebRoot is not reflected here.
            EDITOR_MODULE_ROOT = Globals.RelativeWebRoot + "Modules/Editor/";
            DEFAULT_EDITOR_DIR = "st-editor";

            PRODUCT_THUMB_IMAGE_DIRECTORY_NAME = "product_thumb";
            PRODUCT_LOGO_IMAGE_DIRECTORY_NAME = "product_logo";
            PRODUCT_ATTACH_FILE_DIRECTORY_NAME = "product_attach";
            PRODUCT_LANTERN_SLIDE_IMAGE_DIRECTORY_NAME = "lantern_slide";
            PRODUCT_LANTERN_SLIDE_THUMB_DIRECTORY_NAME = "lantern_slide_thumb";
            PRODUCT_LANTERN_SLIDE_THUMB_MAX_WIDTH = 120;
            PRODUCT_LANTERN_SLIDE_THUMB_MAX_HEIGHT = 120;
            PRODUCT_THUMB_MAX_WIDTH = 150;
            PRODUCT_THUMB_MAX_HEIGHT = 150;

            // An empty setting is treated the same as a missing one, so the fallback is used in
            // both cases.
            AUTH_ADMIN_COOKIE_KEY = ConfigurationManager.AppSettings["AuthAdminCookieKey"];
            if (string.IsNullOrEmpty(AUTH_ADMIN_COOKIE_KEY))
            {
                AUTH_ADMIN_COOKIE_KEY = "BIZ_PORTAL_ADMIN";
            }

            // As with the cookie key, a missing or empty setting falls back to the built-in value.
            DES_CRYPTO_KEY = ConfigurationManager.AppSettings["DESCryptoKey"];
            if (string.IsNullOrEmpty(DES_CRYPTO_KEY))
            {
                DES_CRYPTO_KEY = "KEY_HERE";
            }

            DES_CRYPTO_IV = ConfigurationManager.AppSettings["DESCryptoIV"];
            if (string.IsNullOrEmpty(DES_CRYPTO_IV))
            {
                DES_CRYPTO_IV = "IV__HERE";
            }

            // These read sys.config directly, not appSettings. Being public, they can be called
            // again later to pick up an edited file without restarting.
            ReloadTextIndexWorkerThreadSetting();
            ReloadTextIndexFileDirectory();

            // The default comparer is case-sensitive, so "zh-TW" and "zh-tw" would be different
            // keys.
            LangNameDic = new Dictionary<string, string>();
            lock (LangNameDic)
            {
                // English
                if (!LangNameDic.ContainsKey("en"))
                {
                    // Add throws ArgumentException on a duplicate key, which is why each entry is
                    // guarded with ContainsKey.
                    LangNameDic.Add("en", "English");
                }

                // Chinese (Simplified)
                if (!LangNameDic.ContainsKey("zh"))
                {
                    LangNameDic.Add("zh", "中文(简体)");
                }

                // Chinese (Traditional)
                if (!LangNameDic.ContainsKey("zh-TW"))
                {
                    LangNameDic.Add("zh-TW", "中文(繁體)");
                }

                // Japanese (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("ja"))
                {
                    LangNameDic.Add("ja", "日本語");
                }

                // Korean (mounted in 2014-05-19)
                if (!LangNameDic.ContainsKey("ko"))
                {
                    LangNameDic.Add("ko", "한국의");
                }

                // French (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("fr"))
                {
                    LangNameDic.Add("fr", "langue française");
                }

                // Spanish (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("es"))
                {
                    LangNameDic.Add("es", "lengua española");
                }

                // German (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("de"))
                {
                    LangNameDic.Add("de", "Deutsch");
                }

                // Russian (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("ru"))
                {
                    LangNameDic.Add("ru", "русский");
                }

                // Italian (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("it"))
                {
                    LangNameDic.Add("it", "italiano");
                }

                // Portuguese (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("pt"))
                {
                    LangNameDic.Add("pt", "português");
                }

                // Arabic (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("ar"))
                {
                    LangNameDic.Add("ar", "العربية");
                }

                // Persian (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("fa"))
                {
                    LangNameDic.Add("fa", "فارسی");
                }

                // Vietnamese (mounted in 2014-0519)
                if (!LangNameDic.ContainsKey("vi"))
                {
                    LangNameDic.Add("vi", "tiếng Việt");
                }
            }
        }

        /// <summary>
        /// Load text index background threads set directly Accordingly sys.config
        /// </summary>
        public static void ReloadTextIndexWorkerThreadSetting()
        {
            // Each call re-reads the file from disk. XmlDocument.Load throws if the file is
            // missing or is not well-formed XML.
            string xmlFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sys.config");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlFile);
            // SelectSingleNode returns null when the node is absent. The next line would then
            // throw NullReferenceException, so the node must exist.
            XmlNode node = xmlDoc.SelectSingleNode("configuration/TextIndex/OpenBackgroundThread");
            string isUseStr = node.InnerText.Trim();
            int isUse;
            // A value that is not an integer, such as "yes" or an empty element, is read as 1,
            // which leaves the thread open.
            if (!int.TryParse(isUseStr, out isUse))
            {
                isUse = 1;
            }
            // Only exactly 1 opens the thread. "0", "2" and "-1" all shut it down.
            if (isUse == 1)
            {
                IS_OPEN_TEXT_INDEX_WORKER_THREAD = true;
            }
            else
            {
                IS_OPEN_TEXT_INDEX_WORKER_THREAD = false;
            }
        }

        /// <summary>
        /// Load index file save path directly accordingly sys.config
        /// </summary>
        public static void ReloadTextIndexFileDirectory()
        {
            // Same loading rules as ReloadTextIndexWorkerThreadSetting: the file must exist and
            // must contain the node, or this call throws.
            string xmlFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sys.config");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlFile);
            XmlNode node = xmlDoc.SelectSingleNode("configuration/TextIndex/Directory");
            // Only surrounding whitespace is trimmed. The trailing backslash that the summary asks
            // for is not added or checked here.
            string dir = node.InnerText.Trim();
            // On Windows, Path.IsPathRooted is true both for a drive path like "D:\pool\" and for
            // a value starting with a backslash like "\pool\". Either one is used as is.
            if (Path.IsPathRooted(dir))
            {
                TEXT_INDEX_FILE_DIRECTORY = dir;
            }
            else
            {
                // Reached only for paths with no root, such as "pool\". These are placed under the
                // application's BaseDirectory.
                TEXT_INDEX_FILE_DIRECTORY = PathHelper.PathCombile(AppDomain.CurrentDomain.BaseDirectory, dir);
            }
        }
    }

    /// <summary>
    /// Web site is divided into front desk, background and data processing layer
    /// </summary>
    public enum SiteAreaType : int
    {
        /// <summary>
        /// Front desk
        /// </summary>
        Front = 1,

        /// <summary>
        /// Background
        /// </summary>
        Manager = 2,

        /// <summary>
        /// Data processing layer
        /// </summary>
        Handler = 3
    }
    
    /// <summary>
    /// The attached file is owned by one of the main module
    /// </summary>
    public enum AttachBelongTypes : byte
    {
        /// <summary>
        /// Topic module
        /// </summary>
        Topic = 1,

        /// <summary>
        /// Article module
        /// </summary>
        Article = 2,

        /// <summary>
        /// Product Module
        /// </summary>
        Product = 3
    }

    /// <summary>
    /// Text index type
    /// </summary>
    public enum TextIndexType : byte
    {
        /// <summary>
        /// Product text index
        /// </summary>
        Product = 1,

        /// <summary>
        /// Article Text Index
        /// </summary>
        Article = 2
    }
}
