/*
 * Keeps one TextIndexLog row per product or article, keyed by Type and TargetId, that records when
 * the item was last indexed. The public methods only choose the TextIndexType and id. They then
 * hand off to updateTextIndexLog, which writes or refreshes the row, or to deleteTextIndexLog,
 * which removes it.
 */
using System;
using System.Data;
using System.Data.SQLite;
using SleepingTiger.Common;
using SleepingTiger.Model;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;
using BizPortal.Common;
using BizPortal.IDAL;
using BizPortal.Entity;
using BizPortal.Filter;

namespace BizPortal.SQLiteDAL {
    /// <summary>
    /// 全文索引管理数据访问类。
    /// </summary>
    public class TextIndexDao : ITextIndexDao {
        #region ITextIndexDao 成员

        public int UpdateTextIndexLog(Product product) {
            return updateTextIndexLog(TextIndexType.Product, product.ProductId);
        }

        public int UpdateTextIndexLog(Article article) {
            return updateTextIndexLog(TextIndexType.Article, article.ArticleId);
        }

        public int DeleteProductTextIndexLog(int productId) {
            return deleteTextIndexLog(TextIndexType.Product, productId);
        }

        public int DeleteArticleTextIndexLog(int articleId) {
            return deleteTextIndexLog(TextIndexType.Article, articleId);
        }
        #endregion

        #region private method

        /// <summary>
        /// Counts the matching rows first. If one exists, its IndexTime is set to the database's
        /// local current time; otherwise a row holding just Type and TargetId is inserted. Returns
        /// the number of rows affected, normally 1.
        /// </summary>
        private int updateTextIndexLog(TextIndexType type, int targetId) {
            int retVal = 0;
            string insertSql = "INSERT INTO [TextIndexLog]([Type], [TargetId]) VALUES(@Type, @TargetId)";
            string updateSql = "UPDATE [TextIndexLog] SET [IndexTime] = DATETIME(CURRENT_TIMESTAMP,'localtime') WHERE [Type] = @Type AND [TargetId] = @TargetId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<byte>("@Type", (byte)type, DbType.Byte);
                query.CreateParameter<int>("@TargetId", targetId, DbType.Int32);

                bool isExists = query.ExecuteScalar<int>("SELECT COUNT(*) FROM [TextIndexLog] WHERE [Type] = @Type AND [TargetId] = @TargetId") > 0;
                if (isExists) {
                    retVal = query.ExecuteNonQuery(updateSql);
                } else {
                    retVal = query.ExecuteNonQuery(insertSql);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes the row for this type and id and returns how many rows were deleted, or 0 when
        /// the item was never logged.
        /// </summary>
        private int deleteTextIndexLog(TextIndexType type, int targetId) {
            int retVal = 0;
            string deleteSql = "DELETE FROM [TextIndexLog] WHERE [Type] = @Type AND [TargetId] = @TargetId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING)) {
                query.CreateParameter<byte>("@Type", (byte)type, DbType.Byte);
                query.CreateParameter<int>("@TargetId", targetId, DbType.Int32);

                retVal = query.ExecuteNonQuery(deleteSql);
            }

            return retVal;
        }

        #endregion
    }
}
