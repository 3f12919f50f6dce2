/*
 * Covers the article category half of the partial CategoryDao, running against the ArticleCategory
 * table with one SQLiteQuery per call. Insert and update first count rows that already use the
 * requested UrlName and return -1 when they find one. Otherwise they write the row and return its
 * category id, or 0 when nothing was written. A delete moves the removed category's children up to
 * ParentId 0, and the dictionary read loads every row keyed by CategoryId.
 */
using System;
using System.Collections.Generic;
using BizPortal.Entity;

using SleepingTiger.DataAccess.SQLite;
using SleepingTiger.Common;

namespace BizPortal.SQLiteDAL
{
    public partial class CategoryDao : BizPortal.IDAL.ICategoryDao
    {
        #region InsertArticleCategory
        /// <summary>
        /// 新增文章分类
        /// </summary>
        /// <param name="category">文章分类实体</param>
        /// <returns>存在同URL分类返回-1 保存失败返回0 保存成功返回分类编号</returns>
        public int InsertArticleCategory( ArticleCategory category )
        {
            int ret = 0;
            // UrlName must be unique across article categories. Here every existing row counts,
            // since a new category has no id of its own yet.
            const string checkSql = "SELECT COUNT(*) FROM [ArticleCategory] WHERE [UrlName] = @CheckUrlName";
            const string insertSql = "INSERT INTO [ArticleCategory]([Name], [UrlName], [ParentId], [SortOrder]) VALUES (@Name, @UrlName, @ParentId, @SortOrder)";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CheckUrlName", category.UrlName, System.Data.DbType.String );
                // The check parameter stays on the same query object, which then also runs the
                // insert and the rowid read.
                bool isExists = query.ExecuteScalar<int>( checkSql ) > 0;

                if ( isExists )
                {
                    // -1 means a duplicate UrlName and no write was attempted, which callers can
                    // tell apart from 0, a failed save.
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
                        // Read on the same query as the insert, since last_insert_rowid is tracked
                        // per connection. For example, an insert that becomes row 12 returns 12.
                        ret = query.ExecuteScalar<int>( "SELECT last_insert_rowid()" );
                    }
                }
            }
            return ret;
        }
        #endregion

        #region UpdateArticleCategory
        /// <summary>
        /// 修正文章分类
        /// </summary>
        /// <param name="category">文章分类实体</param>
        /// <returns>存在同URL分类返回-1 保存失败返回0 保存成功返回分类编号</returns>
        public int UpdateArticleCategory( ArticleCategory category )
        {
            int ret = 0;
            // The row being updated is left out of the count. A category that keeps its own
            // UrlName, say id 5 still named news, finds 0 clashes and goes ahead.
            const string checkSql = "SELECT COUNT(*) FROM [ArticleCategory] WHERE [UrlName] = @CheckUrlName AND [CategoryId] <> @CategoryId";
            const string updateSql = "UPDATE [ArticleCategory] SET [Name] = @Name, [UrlName] = @UrlName, [ParentId] = @ParentId, [SortOrder] = @SortOrder WHERE [CategoryId] = @CategoryId";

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
                        // Success returns the category's own id. When no row has that id, rowCount
                        // is 0 and the method returns 0 without the -1 flag.
                        ret = Convert.ToInt32( category.CategoryId );
                    }
                }
            }

            return ret;
        }
        #endregion

        #region DeleteArticleCategory
        /// <summary>
        /// 删除文章分类
        /// </summary>
        /// <param name="categoryId">分类编号</param>
        /// <returns>影响行数</returns>
        public int DeleteArticleCategory( int categoryId )
        {
            int rowCount = 0;
            const string deleteSql = "DELETE FROM [ArticleCategory] WHERE [CategoryId] = @CategoryId";
            // Former children become top-level categories, because ParentId 0 marks the top level.
            const string resetChildrenSql = "UPDATE [ArticleCategory] SET [ParentId] = 0 WHERE [ParentId] = @CategoryId";

            // 只删分类 不删除此分类的文章，让管理员自行选择是否转移或删除旗下文章
            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CategoryId", categoryId, System.Data.DbType.Int32 );

                rowCount = query.ExecuteNonQuery( deleteSql );
                // The reset runs even when the delete matched nothing, and its row count is
                // discarded. Only the deleted category is counted in the result.
                query.ExecuteNonQuery( resetChildrenSql );
            }

            return rowCount;
        }
        #endregion

        #region GetArticleCategory
        /// <summary>
        /// 获得一个文章分类实体
        /// </summary>
        /// <param name="categoryId">文章分类id</param>
        /// <returns>文章分类实体</returns>
        public ArticleCategory GetArticleCategory( int categoryId )
        {
            ArticleCategory category = null;
            const string safeSql = @"SELECT * FROM [ArticleCategory] WHERE [CategoryId] = @CategoryId LIMIT 1;";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                query.CreateParameter( "@CategoryId", categoryId, System.Data.DbType.Int32 );

                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    // Returns null when no article category has the id.
                    if ( reader.Next )
                    {
                        category = new ArticleCategory( reader );
                    }
                }
            }

            return category;
        }
        #endregion

        #region GetAllArticleCategory
        /// <summary>
        /// 以字典获得所有的文章分类
        /// </summary>
        /// <returns>文章分类字典 key为分类编号 value为分类实例</returns>
        public Dictionary<int, ArticleCategory> GetAllArticleCategoryDic()
        {
            Dictionary<int, ArticleCategory> categoryDic = new Dictionary<int, ArticleCategory>();
            // Rows arrive in ascending SortOrder, but a Dictionary does not promise to keep that
            // order when enumerated.
            const string safeSql = @"SELECT * FROM [ArticleCategory] ORDER BY [SortOrder] ASC";

            using ( SQLiteQuery query = new SQLiteQuery( Config.SQLITE_CONNECTION_STRING ) )
            {
                using ( XSQLiteDbReader reader = query.ExecuteReader( safeSql ) )
                {
                    while ( reader.Next )
                    {
                        ArticleCategory category = new ArticleCategory( reader );
                        // Dictionary.Add throws ArgumentException if two rows ever share a
                        // CategoryId.
                        categoryDic.Add( category.CategoryId, category );
                    }
                }
            }

            return categoryDic;
        }
        #endregion 
    }
}
