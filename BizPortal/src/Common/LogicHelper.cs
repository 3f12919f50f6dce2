using System;
using System.IO;

using BizPortal.Lang;

using SleepingTiger.Common;

namespace BizPortal.Common
{
    /// <summary>
    /// Business logic layer auxiliary class
    /// </summary>
    public class LogicHelper
    {
        #region Save an uploaded file

        #region Get a valid file save path and Virtual

        /// <summary>
        /// Get a valid file save path and Virtual
        /// </summary>
        /// <param name="sourceFileName"> Raw file name </param>
        /// <param name="dir"> Save directory name </param>
        /// <param name="savePath"> Save the file path (return variable) </param>
        /// <returns> Virtual relative path file </returns>
        public static string GetSaveVirtualPath(string sourceFileName, string dir, out string savePath)
        {
            
            string fileName = Guid.NewGuid().ToString().Replace("-", string.Empty).ToLower();
            string fileVirtualPath = "static/" + dir + "/" + fileName.Substring(0, 6) + "/" + Path.GetFileName(sourceFileName);
            savePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileVirtualPath);
            return fileVirtualPath;
        }

        #endregion

        /// <summary>
        /// Uploaded file is saved to the specified path
        /// </summary>
        /// <param name="stream"> The file stream </param>
        /// <param name="savePath"> Physical file save path </param>
        /// <returns> Successfully saved returned true, otherwise returns false </returns>
        public static bool SaveFile(Stream stream, string savePath)
        {
            try
            {
                string path = Path.GetDirectoryName(savePath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                byte[] buffer = new byte[stream.Length];
                stream.ReadExactly(buffer, 0, Convert.ToInt32(stream.Length));
                using (FileStream fs = new FileStream(savePath, FileMode.Create))
                {
                    fs.Write(buffer, 0, buffer.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Upload files and save to the specified directory, to enable file access the Web.
        /// </summary>
        /// <param name="stream"> The file stream </param>
        /// <param name="sourceFileName"> Raw file name </param>
        /// <param name="dir"> Save directory name </param>
        /// <returns> Successfully saved returns the relative path, otherwise returns null </returns>
        public static string SaveFile(Stream stream, string sourceFileName, string dir)
        {
            string savePath;
            string virtualPath = GetSaveVirtualPath(sourceFileName, dir, out savePath);

            if (SaveFile(stream, savePath))
                return virtualPath;
            else
                return null;
        }

        #endregion

        #region Delete an uploaded file

        /// <summary>
        /// Delete a virtual relative path file, to avoid wasting disk capacity.
        /// </summary>
        /// <param name="saveVirtualPath"> Virtual Relative Path of the file </param>
        public static void DeleteFile(string saveVirtualPath)
        {
            if (string.IsNullOrEmpty(saveVirtualPath))
            {
                return;
            }
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, saveVirtualPath);
            try
            {
                string basePath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                filePath = Path.GetFullPath(filePath);
                if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }
        }

        #endregion

        }
}
