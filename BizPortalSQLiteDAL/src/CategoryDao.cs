/*
 * Handles product categories in the Category table as the second half of the partial CategoryDao,
 * using the same pattern as the article category methods. Each call opens and disposes its own
 * SQLiteQuery. Insert and update guard UrlName uniqueness with a count query before writing, and
 * return -1 for a clash, 0 for no write, or the category id. Deleting a category only removes its
 * row and makes its direct children top-level. The dictionary read gives every category keyed by
 * id.
 */
using System;
using System.Collections.Generic;
using BizPortal.Entity;

using SleepingTiger.DataAccess.SQLite;
using SleepingTiger.Common;

namespace BizPortal.SQLiteDAL
{
	/// <summary>
    /// 产品分类数据访问类
    /// </summary>
    public partial class CategoryDao : BizPortal.IDAL.ICategoryDao
    {
        #region InsertCategory
        /// <summary>
        /// 新增产品分类
        /// </summary>
        /// <param name="category">产品分类实体</param>
        /// <returns>存在同URL分类返回-1 保存失败返回0 保存成功返回分类编号</returns>
        public int InsertCategory( Category category )
        {
            int ret = 0;
            // Any existing row with the same UrlName blocks the insert, because a new category has
            // no id to exclude.
            const string checkSql = "SELECT COUNT(*) FROM [Category] WHERE [UrlName] = @CheckUrlName";
            const string insertSql = "INSERT INTO [Category]([Name], [UrlName], [ParentId], [SortOrder]) VALUES (@Name, @UrlName, @ParentId, @SortOrder)";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CheckUrlName", category.UrlName, System.Data.DbType.String );
                // The same query object carries the check, the insert and the rowid read, so all
                // three run together.
                bool isExists = query.ExecuteScalar<int>( checkSql ) > 0;

                if ( isExists )
                {
                    // -1 means a duplicate UrlName and nothing was written, which is distinct from
                    // 0, a failed insert.
                    ret = -1;
                }
                else
                {
                    query.CreateParameter( "@Name", category.Name, System.Data.DbType.String );
                    query.CreateParameter( "@UrlName", category.UrlName, System.Data.DbType.String );
                    query.CreateParameter( "@ParentId", category.ParentId, System.Data.DbType.Int32 );
                    query.CreateParameter( "@SortOrder", category.SortOrder, System.Data.DbType.Byte );

                    ret = query.ExecuteNonQuery( insertSql );

                    if ( ret > 0 )
                    {
                        // last_insert_rowid is per connection in SQLite, so it must be read on
                        // this query right after the insert. For example, new row 30 gives a
                        // result of 30.
                        ret = query.ExecuteScalar<int>( "SELECT last_insert_rowid()" );
                    }
                }
            }
            return ret;
        }
        #endregion

        #region UpdateCategory
        /// <summary>
        /// 修正产品分类
        /// </summary>
        /// <param name="category">产品分类实体</param>
        /// <returns>存在同URL分类返回-1 保存失败返回0 保存成功返回分类编号</returns>
        public int UpdateCategory( Category category )
        {
            int ret = 0;
            // Excluding the row's own id lets an update keep its current UrlName without counting
            // itself as a clash.
            const string checkSql = "SELECT COUNT(*) FROM [Category] WHERE [UrlName] = @CheckUrlName AND [CategoryId] <> @CategoryId";
            const string updateSql = "UPDATE [Category] SET [Name] = @Name, [UrlName] = @UrlName, [ParentId] = @ParentId, [SortOrder] = @SortOrder WHERE [CategoryId] = @CategoryId";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CheckUrlName", category.UrlName, System.Data.DbType.String );
                query.CreateParameter( "@CategoryId", category.CategoryId, System.Data.DbType.Int64 );
                bool isExists = query.ExecuteScalar<int>( checkSql ) > 0;

                if ( isExists )
                {
                    ret = -1;
                }
                else
                {
                    query.CreateParameter( "@CategoryId", category.CategoryId, System.Data.DbType.Int64 );
                    query.CreateParameter( "@Name", category.Name, System.Data.DbType.String );
                    query.CreateParameter( "@UrlName", category.UrlName, System.Data.DbType.String );
                    query.CreateParameter( "@ParentId", category.ParentId, System.Data.DbType.Int32 );
                    query.CreateParameter( "@SortOrder", category.SortOrder, System.Data.DbType.Byte );

                    int rowCount = query.ExecuteNonQuery( updateSql );

                    if ( rowCount > 0 )
                    {
                        // Returns the category's id on success. An id with no row gives rowCount
                        // 0, so the result is 0.
                        ret = Convert.ToInt32( category.CategoryId );
                    }
                }
            }

            return ret;
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除产品分类
        /// </summary>
        /// <param name="categoryId">分类编号</param>
        /// <returns>影响行数</returns>
        public int DeleteCategory( int categoryId )
        {
            int rowCount = 0;
            const string deleteSql = "DELETE FROM [Category] WHERE [CategoryId] = @CategoryId";
            // Children of the removed category get ParentId 0, which makes them top-level instead
            // of pointing at a missing parent.
            const string resetChildrenSql = "UPDATE [Category] SET [ParentId] = 0 WHERE [ParentId] = @CategoryId";

            // 只删分类 不删除此分类的产品，让管理员自行选择是否转移或删除旗下产品
            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CategoryId", categoryId, System.Data.DbType.Int32 );

                rowCount = query.ExecuteNonQuery( deleteSql );
                // This runs whether or not the delete found a row, and its count is not added to
                // the result.
                query.ExecuteNonQuery( resetChildrenSql );
            }

            return rowCount;
        }
        #endregion

        #region Get
        /// <summary>
        /// 获得一个产品分类实体
        /// </summary>
        /// <param name="categoryId">产品分类id</param>
        /// <returns>产品分类实体</returns>
        public Category GetCategory( int categoryId )
        {
            Category category = null;
            const string safeSql = @"SELECT * FROM [Category] WHERE [CategoryId] = @CategoryId LIMIT 1;";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CategoryId", categoryId, System.Data.DbType.Int32 );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    // When no category matches, the method returns null.
                    if ( reader.Next )
                    {
                        category = new Category( reader );
                    }
                }
            }

            return category;
        }

        /// <summary>
        /// 以字典获得所有的产品分类
        /// </summary>
        /// <returns>产品分类字典 key为分类编号 value为分类实例</returns>
        public Dictionary<int, Category> GetAllCategoryDic()
        {
            Dictionary<int, Category> categoryDic = new Dictionary<int, Category>();
            // Rows are read in ascending SortOrder, but a Dictionary's enumeration order is not
            // guaranteed to follow it.
            const string safeSql = @"SELECT * FROM [Category] ORDER BY [SortOrder] ASC";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    while ( reader.Next )
                    {
                        Category category = new Category( reader );
                        // Add throws ArgumentException on a repeated key, so two rows with the
                        // same CategoryId would abort the load.
                        categoryDic.Add( category.CategoryId, category );
                    }
                }
            }

            return categoryDic;
        }
        #endregion 
    }
}
