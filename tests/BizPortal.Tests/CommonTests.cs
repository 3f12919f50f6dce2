/*
 * Checks process-wide settings and helpers. It covers the database path named in config, global
 * values read from config or defaults, which language resource file each text accessor reads, and
 * saving and deleting uploaded files under the application folder. Files written into the
 * application folder are removed again, so later tests are not affected. A nested stream that
 * returns one byte per read shows that saving reads until the input is exhausted.
 */
using System;
using System.IO;

using BizPortal.Common;
using BizPortal.Lang;
using BizPortal.SQLiteDAL;

using SleepingTiger.Model;

using Xunit;

namespace BizPortal.Tests
{
    public class CommonTests : DatabaseTest
    {
        /// <summary>
        /// Root used for the configured database path, the language folder and saved uploads.
        /// </summary>
        private static readonly string appFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void DatabaseIsTheFileThatSysConfigNames()
        {
            // Keeps the per-test database path, reloads the configured one to compare it, then
            // puts the test path back so that DbDao below reads the test file.
            string testDbFilePath = Config.SQLITE_CONNECTION_STRING;
            Config.ReloadConnectionString();
            string configured = Config.SQLITE_CONNECTION_STRING;
            Config.SQLITE_CONNECTION_STRING = testDbFilePath;

            DbDao dbDao = new DbDao();
            DatabaseInfo info = dbDao.GetDataBaseInfo();

            Assert.Equal(Path.Combine(appFolder, "BizPortal.db"), configured);
            // DataSize is the database file's length on disk.
            Assert.Equal(new FileInfo(testDbFilePath).Length, info.DataSize);
            Assert.True(info.DataSize > 0);
            Assert.StartsWith("SQLite 3.", info.Version);
            Assert.Equal(info.Version, dbDao.GetDatabaseVersion());
            // 0 means the application and database clocks agree.
            Assert.Equal(0, dbDao.GetTimeIntervalBetweenAppAndDb());
        }

        [Fact]
        public void GlobalSettingsComeFromSysConfigAndDefaults()
        {
            Assert.True(Vars.IS_OPEN_TEXT_INDEX_WORKER_THREAD);
            Assert.Equal(Path.Combine(appFolder, "TextIndex/"), Vars.TEXT_INDEX_FILE_DIRECTORY);
            Assert.Equal("BIZ_PORTAL_ADMIN", Vars.AUTH_ADMIN_COOKIE_KEY);
            Assert.Equal("KEY_HERE", Vars.DES_CRYPTO_KEY);
            Assert.Equal("IV__HERE", Vars.DES_CRYPTO_IV);
            Assert.Equal("/Modules/Editor/", Vars.EDITOR_MODULE_ROOT);
            Assert.Equal(14, Vars.LangNameDic.Count);
            Assert.Equal("English", Vars.LangNameDic["en"]);
            Assert.Equal("product_thumb", Vars.PRODUCT_THUMB_IMAGE_DIRECTORY_NAME);
            Assert.Equal("lantern_slide", Vars.PRODUCT_LANTERN_SLIDE_IMAGE_DIRECTORY_NAME);
            Assert.Equal("BizPortal 1.2 Beta 20140614", string.Join(" ", AppInfo.AppName, AppInfo.Version, AppInfo.Edition, AppInfo.Build));
        }

        [Fact]
        public void LanguageTextsComeFromTheirResourceFiles()
        {
            string langFolder = Path.Combine(appFolder, "Lang");
            // Each of the six resource files gives "Save" a value that names its own file, so each
            // assertion shows which file an accessor reads.
            Directory.CreateDirectory(Path.Combine(langFolder, "en"));
            foreach (string name in new[] { "FrontUI", "ManagerUI", "FrontCode", "FrontOperation", "ManagerCode", "ManagerOperation" })
            {
                File.WriteAllText(Path.Combine(langFolder, "en", name + ".xml"), "<lang><add key=\"Save\" value=\"Save in " + name + "\" /></lang>");
            }

            try
            {
                Assert.Equal("Save in FrontUI", LangRes.Get("Save"));
                Assert.Equal("Save in ManagerUI", LangRes.Text("Save"));
                Assert.Equal("Save in FrontCode", LangRes.Get2("Save"));
                Assert.Equal("Save in FrontOperation", LangRes.Get3("Save"));
                Assert.Equal("Save in ManagerCode", LangRes.Text2("Save"));
                Assert.Equal("Save in ManagerOperation", LangRes.Text3("Save"));
                // A key found in no file comes back as the key itself.
                Assert.Equal("Cancel", LangRes.Get("Cancel"));
            }
            finally
            {
                // Removes the written Lang folder even when an assertion fails.
                Directory.Delete(langFolder, true);
            }
        }

        [Fact]
        public void UploadedFileIsSavedUnderStaticAndDeleted()
        {
            string virtualPath = LogicHelper.SaveFile(new MemoryStream(new byte[] { 1, 2, 3 }), "photo.png", Vars.PRODUCT_THUMB_IMAGE_DIRECTORY_NAME);
            string filePath = Path.Combine(appFolder, virtualPath);

            // Saved paths are relative: static, then the given directory, then six hex characters,
            // then the original file name.
            Assert.Matches("^static/product_thumb/[0-9a-f]{6}/photo.png$", virtualPath);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(filePath));

            // DeleteFile takes the same relative path that SaveFile returned.
            LogicHelper.DeleteFile(virtualPath);

            Assert.False(File.Exists(filePath));
        }

        [Fact]
        public void UploadThatArrivesInPiecesIsSavedWhole()
        {
            // The stream yields one byte per read, so all three bytes on disk show that SaveFile
            // keeps reading until the stream ends.
            string virtualPath = LogicHelper.SaveFile(new TrickleStream(new byte[] { 1, 2, 3 }), "photo.png", Vars.PRODUCT_THUMB_IMAGE_DIRECTORY_NAME);

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(appFolder, virtualPath)));
            LogicHelper.DeleteFile(virtualPath);
        }

        [Fact]
        public void DeleteFileLeavesFilesOutsideTheApplicationFolderAlone()
        {
            // Created in the temp folder, which lies outside the application folder.
            string outside = Path.Combine(Path.GetTempPath(), "BizPortal-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(outside, "keep");

            try
            {
                // Tries both a relative path that climbs out of the application folder and the
                // absolute path; the file must survive both.
                LogicHelper.DeleteFile(Path.GetRelativePath(appFolder, outside));
                LogicHelper.DeleteFile(outside);

                Assert.True(File.Exists(outside));
            }
            finally
            {
                File.Delete(outside);
            }
        }

        /// <summary>
        /// A stream that hands out one byte per read, as a network upload may.
        /// </summary>
        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data)
            {
            }

            /// <summary>
            /// Caps each array read at one byte; a zero count still reads nothing.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, Math.Min(count, 1));
            }

            /// <summary>
            /// The span overload is capped as well, so the one-byte limit holds whichever Read a
            /// caller uses.
            /// </summary>
            public override int Read(Span<byte> buffer)
            {
                return base.Read(buffer.Slice(0, Math.Min(buffer.Length, 1)));
            }
        }
    }
}
