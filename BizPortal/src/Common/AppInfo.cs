using System;

namespace BizPortal.Common
{
    /// <summary>
    /// Website system basic information
    /// </summary>
    public sealed class AppInfo
    {
        #region System global info

        /// <summary>
        /// Name of the product these (i.e. "BizPortal")
        /// </summary>
        public static string AppName { get; private set; }

        /// <summary>
        /// The version of the product these (i.e. "1.2")
        /// </summary>
        public static string Version { get; private set; }

        /// <summary>
        /// The edition of the product these (i.e. "Beta")
        /// </summary>
        public static string Edition { get; private set; }

        /// <summary>
        /// The build of the product these (i.e. "20140614")
        /// </summary>
        public static string Build { get; private set; }

        /// <summary>
        /// Become the website team name
        /// </summary>
        public static string Team { get; private set; }

        /// <summary>
        /// Copyright information
        /// </summary>
        public static string Copyright { get; private set; }

        /// <summary>
        /// Link for download
        /// </summary>
        public static string Link { get; private set; }

        /// <summary>
        /// Investors pay
        /// </summary>
        public static bool IsAuth { get; private set; }

        #endregion

        /// <summary>
        /// Runs once per app domain, before the first read of any property. The setters are
        /// private, so these values stay fixed for the life of the process.
        /// </summary>
        static AppInfo()
        {
            AppName = "BizPortal";
            Version = "1.2";
            Edition = "Beta";
            Build = "20140614";
            Team = "WelmeZo Technology";
            Copyright = "2014 WelmeZo Technology";
            Link = "http://www.portal-vendor.example/";
            // Nothing in this class ever sets IsAuth to true, so it always reads false.
            IsAuth = false;
        }
    }
}
