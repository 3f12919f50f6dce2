/*
 * Stores and reads upload records in SQLite through two tables, TempFile and AttachFile, opening a
 * fresh SQLiteQuery on Config.SQLITE_CONNECTION_STRING for each call and disposing it at the end.
 * TempFile rows are addressed only by the pair of account and type: they are added, fetched one at
 * a time or deleted as a group. AttachFile rows with TargetId 0 are treated as pending by the two
 * temp queries, which select them per account and belong type. SetTempAttachFilesToTarget is the
 * method here that gives such rows a belong type and a nonzero target, and GetAttachFileList then
 * finds them by that target. Enum values are always bound as byte casts, so every read and write
 * of a type column must cast the same way to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BizPortal.Entity;
using BizPortal.Common;

using SleepingTiger.DataAccess.SQLite;
using SleepingTiger.Common;

namespace BizPortal.SQLiteDAL
{
	/// <summary>
    /// 附件数据访问
    /// </summary>
    public class AttachFileDao : BizPortal.IDAL.IAttachFileDao
    {
        #region TempFile

        #region Add
        /// <summary>
        /// 添加新临时文件
        /// </summary>
        /// <param name="tempFile">临时文件实体</param>
        /// <returns>影响行数</returns>
        public int AddTempFile( TempFile tempFile)
        {
            int rowCount = 0;
            // Nothing here checks for an existing row with the same account and type, so repeated
            // adds can leave several rows for one pair.
            const string safeSql = "INSERT INTO [TempFile]([Type], [Account], [Path]) VALUES(@Type, @Account, @Path)";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@Type", (byte)tempFile.Type, System.Data.DbType.Byte );
                query.CreateParameter( "@Account", tempFile.Account, System.Data.DbType.String );
                query.CreateParameter( "@Path", tempFile.Path, System.Data.DbType.String );
                // ExecuteNonQuery gives the affected row count, which is 1 for a successful single
                // insert.
                rowCount = query.ExecuteNonQuery( safeSql );
            }
            return rowCount;
        }
        #endregion

        #region DeleteTempFile
        /// <summary>
        /// 删除临时文件
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="account">上传的帐号</param>
        /// <returns>影响行数</returns>
        public int DeleteTempFile(string account, TempFileTypes type)
        {
            int rowCount = 0;
            // Removes every row for the account and type pair, so the returned count can be 0, 1
            // or more.
            const string safeSql = "DELETE FROM [TempFile] WHERE [Type] = @Type AND [Account] = @Account";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter("@Type", (byte)type, System.Data.DbType.Byte);
                query.CreateParameter("@Account", account, System.Data.DbType.String);
                rowCount = query.ExecuteNonQuery(safeSql);
            }
            return rowCount;
        }
        #endregion

        #region GetTempFile
        /// <summary>
        /// 获得临时文件
        /// </summary>
        /// <param name="account">上传的帐号</param>
        /// <param name="type">类型</param>
        /// <returns>临时文件的实体</returns>
        public TempFile GetTempFile( string account, TempFileTypes type )
        {
            TempFile tempFile = null;
            // LIMIT 1 has no ORDER BY, so when several rows share the pair, SQLite does not fix
            // which of them is returned.
            const string safeSql = "SELECT * FROM [TempFile] WHERE [Account] = @Account AND [Type] = @Type LIMIT 1";
            
            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@Account", account, System.Data.DbType.String );
                query.CreateParameter( "@Type", (byte)type, System.Data.DbType.Byte );
                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    // With no matching row the reader yields nothing and the method returns null.
                    if ( reader.Next )
                    {
                        tempFile = new TempFile( reader );
                    }
                }
            }
            return tempFile;
        }
        #endregion

        #endregion TempFile

        #region AttachFile

        #region Add
        /// <summary>
        /// 添加新附件
        /// </summary>
        /// <param name="attachFile">附件实体</param>
        /// <returns>所有影响列数</returns>
        public int InsertAttachFile( AttachFile attachFile )
        {
            int ret = 0;
            // The caller decides TargetId, and 0 makes the new row visible to
            // GetTempAttachFileList and GetTempAttachFileIdList.
            const string safeSql = "INSERT INTO [AttachFile]([MD5], [Size], [FileExt], [Name], [Path], [BelongType], [TargetId], [Account]) VALUES (@MD5, @Size, @FileExt, @Name, @Path, @BelongType, @TargetId, @Account)";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@MD5", attachFile.MD5, System.Data.DbType.String );
                query.CreateParameter( "@Size", attachFile.Size, System.Data.DbType.Int32 );
                query.CreateParameter( "@FileExt", attachFile.FileExt, System.Data.DbType.String );
                query.CreateParameter( "@Name", attachFile.Name, System.Data.DbType.String );
                query.CreateParameter( "@Path", attachFile.Path, System.Data.DbType.String );
                query.CreateParameter( "@BelongType", (byte)attachFile.BelongType, System.Data.DbType.Byte );
                query.CreateParameter( "@TargetId", attachFile.TargetId, System.Data.DbType.Int32 );
                query.CreateParameter( "@Account", attachFile.Account, System.Data.DbType.String );

                ret = query.ExecuteNonQuery( safeSql );

                // The last_insert_rowid read runs on the same query object as the insert, because
                // SQLite reports the last inserted rowid per connection.
                if ( ret > 0 )
                {
                    // On success ret changes from the row count 1 to the new AttachId, for example
                    // 42. If the insert changed no rows, 0 is returned.
                    ret = query.ExecuteScalar<int>( "SELECT last_insert_rowid()" );
                }
            }

            return ret;
        }
        #endregion

        #region Modify
        /// <summary>
        /// 修改附件名称
        /// </summary>
        /// <param name="attachId">附件编号</param>
        /// <param name="attachName">附件名称</param>
        /// <returns>是否重命名成功 成功返回true</returns>
        public bool RenameAttachFile( int attachId, string attachName )
        {
            bool ret = false;
            const string safeSql = @"
UPDATE [AttachFile] SET [Name] = @Name WHERE [AttachId] = @AttachId";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@AttachId", attachId, System.Data.DbType.Int64 );
                query.CreateParameter( "@Name", attachName, System.Data.DbType.String );

                int rowCount = query.ExecuteNonQuery( safeSql );
                // The result is true only when some row matched attachId, so an unknown id gives
                // false rather than an error.
                ret = rowCount > 0;
            }

            return ret;
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="attachFileId">附件id</param>
        /// <returns>所有影响的行数</returns>
        public int DeleteAttachFile( int attachFileId )
        {
            int rowCount = 0;
            const string safeSql = "DELETE FROM [AttachFile] WHERE [AttachId] = @AttachId";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@AttachId", attachFileId, System.Data.DbType.Int32 );

                // Returns 0 when no attachment has this id, and 1 when it was removed.
                rowCount = query.ExecuteNonQuery( safeSql );
            }

            return rowCount;
        }
        #endregion

        #region SetTempToTarget
        /// <summary>
        /// 设置临时附件到指定目标上
        /// </summary>
        /// <param name="attachFileIds">附件编号列表</param>
        /// <param name="type">附件归属类型</param>
        /// <param name="targetId">归属目标ID</param>
        /// <returns>所有影响的行数</returns>
        public int SetTempAttachFilesToTarget( IEnumerable<int> attachFileIds, AttachBelongTypes type, int targetId )
        {
            int rowCount = 0;
            // An IN list takes a variable number of values, so the ids are written into the SQL
            // text. Only the belong type and target id are bound as parameters.
            string attachFileIdsString = StringHelper.Join( attachFileIds );
            string safeSql = string.Format( "UPDATE [AttachFile] SET [BelongType] = @BelongType, [TargetId] = @TargetId WHERE [AttachId] IN ({0})", attachFileIdsString );

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@BelongType", (byte)type, System.Data.DbType.Byte );
                query.CreateParameter( "@TargetId", targetId, System.Data.DbType.Int32 );

                // Ids with no matching row are passed over, so the count can be lower than the
                // number of ids supplied.
                rowCount = query.ExecuteNonQuery( safeSql );
            }

            return rowCount;
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得附件实体
        /// </summary>
        /// <param name="attachFileId">附件编号</param>
        /// <returns>附件实体</returns>
        public AttachFile GetAttachFile( int attachFileId )
        {
            AttachFile attachFile = null;
            // The lookup is by AttachId, and a missing id leaves attachFile null.
            const string safeSql = "SELECT * FROM [AttachFile] WHERE [AttachId] = @AttachId LIMIT 1";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@AttachId", attachFileId, System.Data.DbType.Int32 );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    if ( reader.Next )
                    {
                        attachFile = new AttachFile( reader );
                    }
                }
            }

            return attachFile;
        }
        /// <summary>
        /// 指定目标的附件列表
        /// </summary>
        /// <param name="type">附件归属类型</param>
        /// <param name="targetId">归属目标ID</param>
        /// <returns>附件列表</returns>
        public List<AttachFile> GetAttachFileList( AttachBelongTypes type, int targetId )
        {
            List<AttachFile> attachFileList = new List<AttachFile>();
            // The list starts empty and is filled row by row, so a target with no attachments
            // gives an empty list, never null.
            const string safeSql = "SELECT * FROM [AttachFile] WHERE [BelongType] = @BelongType AND [TargetId] = @TargetId";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@BelongType", (byte)type, System.Data.DbType.Byte );
                query.CreateParameter( "@TargetId", targetId, System.Data.DbType.Int32 );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    while ( reader.Next )
                    {
                        AttachFile attachFile = new AttachFile( reader );
                        attachFileList.Add( attachFile );
                    }
                }
            }

            return attachFileList;
        }
        /// <summary>
        /// 获得用户上传的临时文件附件列表
        /// </summary>
        /// <param name="account">用户名</param>
        /// <param name="type">附件归属</param>
        /// <returns>附件列表</returns>
        public List<AttachFile> GetTempAttachFileList( string account, AttachBelongTypes type )
        {
            List<AttachFile> attachFileList = new List<AttachFile>();
            // TargetId = 0 limits the result to pending uploads of this account that have not yet
            // been given a target.
            const string safeSql = "SELECT * FROM [AttachFile] WHERE [BelongType] = @BelongType AND [TargetId] = 0 AND [Account] = @Account";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@BelongType", (byte)type, System.Data.DbType.Byte );
                query.CreateParameter( "@Account", account, System.Data.DbType.String );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    while ( reader.Next )
                    {
                        AttachFile attachFile = new AttachFile( reader );
                        attachFileList.Add( attachFile );
                    }
                }
            }

            return attachFileList;
        }
        /// <summary>
        /// 获得用户上传的临时文件附件列表
        /// </summary>
        /// <param name="account">用户名</param>
        /// <param name="type">附件归属</param>
        /// <returns>附件编号列表</returns>
        public List<int> GetTempAttachFileIdList( string account, AttachBelongTypes type )
        {
            List<int> attachFileIdList = new List<int>();
            // Uses the same filter as GetTempAttachFileList but reads only AttachId, which matches
            // the id list that SetTempAttachFilesToTarget takes.
            const string safeSql = @"SELECT [AttachId] FROM [AttachFile] WHERE [BelongType] = @BelongType AND [TargetId] = 0 AND [Account] = @Account";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@BelongType", (byte)type, System.Data.DbType.Byte );
                query.CreateParameter( "@Account", account, System.Data.DbType.String );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    while ( reader.Next )
                    {
                        // Returns an empty list when the account has no pending attachments of
                        // this type.
                        int attachFileId = reader.Get<int>( "AttachId" );
                        attachFileIdList.Add( attachFileId );
                    }
                }
            }

            return attachFileIdList;
        }
        #endregion

        #endregion
    }
}
