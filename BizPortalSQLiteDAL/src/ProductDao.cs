/*
 * Reads and writes products, their attribute values and attribute groups in a SQLite database.
 * Each method opens its own SQLiteQuery on Config.SQLITE_CONNECTION_STRING inside a using block,
 * binds named parameters on it and runs one or more statements. Inserts, updates and deletes on
 * Product also refresh Category.ProductCount for the affected first-level and second-level
 * categories by recounting products after the change. List reads select only the SampleFields
 * columns, and paged reads configure query.QueryPager, with search conditions built by
 * buildWhereString on that same query. Two methods join Product against TextIndexLog to find
 * products not yet indexed and log entries whose product no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SleepingTiger.Common;
using SleepingTiger.Model;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;
using BizPortal.Common;
using BizPortal.IDAL;
using BizPortal.SQLiteDAL;
using BizPortal.Entity;
using BizPortal.Filter;

namespace BizPortal.SQLiteDAL
{
    /// <summary>
    /// 商品数据层
    /// </summary>
    public class ProductDao : IProductDao
    {
        /// <summary>
        /// 抽样读取字段
        /// </summary>
        public readonly string SampleFields = "[ProductId], [Name], [Brief], [CategoryId], [Level2CategoryId], [Thumb], [Logo], [CreateTime], [PublicTime], [UpdateTime], [Recommend], [EnableComment], [TotalComment]";

        /// <summary>
        /// 新增商品
        /// </summary>
        /// <param name="product">实体类</param>
        /// <returns>新商品ID</returns>
        public int InsertProduct(Product product)
        {
            // Holds the affected-row count first and is then overwritten with the new row id; it
            // stays 0 when the insert changes no row.
            int newProductId = 0;

            string insertSql = "INSERT INTO [Product]([Name], [CategoryId], [Level2CategoryId], [Thumb], [Logo], [Brief], [Detail], "
                               + "[Recommend], [PublicTime], [UpdateTime], [EnableComment]) VALUES (@Name, @CategoryId, @Level2CategoryId, @Thumb, @Logo, @Brief, @Detail, "
                               + "@Recommend, @PublicTime, @UpdateTime, @EnableComment)";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // Parameters bound here stay on the query for the whole using block, and the
                // category recounts below rely on that.
                query.CreateParameter<string>("@Name", product.Name, DbType.String);
                query.CreateParameter<int>("@CategoryId", product.CategoryId, DbType.Int32);
                query.CreateParameter<int>("@Level2CategoryId", product.Level2CategoryId, DbType.Int32);
                query.CreateParameter<string>("@Thumb", product.Thumb, DbType.String);
                query.CreateParameter<string>("@Logo", product.Logo, DbType.String);
                query.CreateParameter<string>("@Brief", product.Brief, DbType.String);
                query.CreateParameter<string>("@Detail", product.Detail, DbType.String);
                query.CreateParameter<bool>("@Recommend", product.Recommend, DbType.Boolean);
                query.CreateParameter<DateTime>("@PublicTime", product.PublicTime, DbType.DateTime);
                // A new product's UpdateTime is stored as DateTime.MinValue rather than the
                // current time; UpdateProduct later stamps it on the database side.
                query.CreateParameter<DateTime>("@UpdateTime", DateTime.MinValue, DbType.DateTime);
                query.CreateParameter<bool>("@EnableComment", product.EnableComment, DbType.Boolean);

                newProductId = query.ExecuteNonQuery(insertSql);
                if (newProductId > 0)
                {
                    // last_insert_rowid() is read on the same query object directly after the
                    // insert, before any other statement runs on it.
                    newProductId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");

                    // The recount statements declare no parameters of their own: they reuse
                    // @CategoryId and @Level2CategoryId already bound for the insert. A value of 0
                    // or less means no category, so no count is touched.
                    if (product.CategoryId > 0)
                    {
                        //更新一级分类商品数量
                        string updateCategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";
                        query.ExecuteNonQuery(updateCategoryProductCount);
                    }
                    if (product.Level2CategoryId > 0)
                    {
                        //更新二级分类商品数量
                        string updateLevel2CategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";
                        // Second-level categories are rows of the same Category table: the number
                        // of products with that Level2CategoryId is written to the row whose
                        // CategoryId equals it. Example: a product with Level2CategoryId 12 sets
                        // Category 12's ProductCount to the number of products whose
                        // Level2CategoryId is 12.
                        query.ExecuteNonQuery(updateLevel2CategoryProductCount);
                    }
                }
            }

            // The new ProductId on success, 0 when nothing was inserted.
            return newProductId;
        }

        /// <summary>
        /// 更新商品
        /// </summary>
        /// <param name="product">实体类</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int UpdateProduct(Product product)
        {
            // Set to the product's id only when the UPDATE touches a row; an unknown ProductId
            // leaves it 0 and skips every recount.
            int updateProductId = 0;

            // UpdateTime is stamped by SQLite with the current local time, so no @UpdateTime
            // parameter is bound.
            string updateSql = "UPDATE [Product] SET [Name] = @Name, [CategoryId] = @CategoryId, [Level2CategoryId] = @Level2CategoryId, [Thumb] = @Thumb, [Logo] = @Logo, [Brief] = @Brief, [Detail] = @Detail, "
                               + "[Recommend] = @Recommend, [PublicTime] = @PublicTime, [UpdateTime] = DATETIME(CURRENT_TIMESTAMP,'localtime'), [EnableComment] = @EnableComment WHERE [ProductId] = @ProductId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<long>("@ProductId", product.ProductId, DbType.Int64);
                query.CreateParameter<string>("@Name", product.Name, DbType.String);
                query.CreateParameter<int>("@CategoryId", product.CategoryId, DbType.Int32);
                query.CreateParameter<int>("@Level2CategoryId", product.Level2CategoryId, DbType.Int32);
                query.CreateParameter<string>("@Thumb", product.Thumb, DbType.String);
                query.CreateParameter<string>("@Logo", product.Logo, DbType.String);
                query.CreateParameter<string>("@Brief", product.Brief, DbType.String);
                query.CreateParameter<string>("@Detail", product.Detail, DbType.String);
                query.CreateParameter<bool>("@Recommend", product.Recommend, DbType.Boolean);
                query.CreateParameter<DateTime>("@PublicTime", product.PublicTime, DbType.DateTime);
                query.CreateParameter<bool>("@EnableComment", product.EnableComment, DbType.Boolean);

                if (query.ExecuteNonQuery(updateSql) > 0)
                {
                    // ProductId is a long on the entity and is converted to int for the return
                    // value.
                    updateProductId = Convert.ToInt32(product.ProductId);

                    //修改之前的一级分类
                    if (product.Originality.CategoryId != product.CategoryId)
                    {
                        // Counts are refreshed only when the category changed, and then on both
                        // sides, because the new category gains the product and the old one loses
                        // it. Example: moving from category 3 to 5 recounts 5 through @CategoryId,
                        // then 3 through @OriginalCategoryId.
                        string updateCategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";
                        if (product.CategoryId > 0)
                        {
                            //更新一级分类商品数量
                            query.ExecuteNonQuery(updateCategoryProductCount);
                        }
                        
                        if (product.Originality.CategoryId > 0)
                        {
                            //更新原一级分类商品数量
                            query.CreateParameter<int>("@OriginalCategoryId", product.Originality.CategoryId, DbType.Int32);
                            // Replace renames both occurrences of @CategoryId in the SQL text. The
                            // same statement therefore counts and writes the original category
                            // through @OriginalCategoryId, and @CategoryId stays bound to the new
                            // value.
                            query.ExecuteNonQuery(updateCategoryProductCount.Replace("@CategoryId", "@OriginalCategoryId"));
                        }
                    }

                    //修改之前的二级分类
                    if (product.Originality.Level2CategoryId != product.Level2CategoryId)
                    {
                        // Same scheme for the second level: recount only on change, first the new
                        // id, then the original one.
                        string updateLevel2CategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";
                        if (product.Level2CategoryId > 0)
                        {
                            //更新二级分类商品数量
                            query.ExecuteNonQuery(updateLevel2CategoryProductCount);
                        }

                        if (product.Originality.Level2CategoryId > 0)
                        {
                            //更新原二级分类商品数量
                            query.CreateParameter<int>("@OriginalLevel2CategoryId", product.Originality.Level2CategoryId, DbType.Int32);
                            // Both occurrences of @Level2CategoryId are swapped, so the count and
                            // the target row both use the original second-level id.
                            query.ExecuteNonQuery(updateLevel2CategoryProductCount.Replace("@Level2CategoryId", "@OriginalLevel2CategoryId"));
                        }
                    }
                }
            }

            // Nonzero only when the product row was updated.
            return updateProductId;
        }

        /// <summary>
        /// 删除商品
        /// </summary>
        /// <param name="productId">商品ID</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int DeleteProduct(int productId)
        {
            // The row is read before deleting because the recounts below need its CategoryId and
            // Level2CategoryId, which cannot be read once the row is gone.
            Product product = GetProduct(productId);

            int result = 0;

            // An id with no row has nothing to delete and no category to recount.
            if (product == null)
            {
                return result;
            }

            string deleteSql = "DELETE FROM [Product] WHERE [ProductId] = @ProductId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ProductId", productId, DbType.Int32);

                // result is the number of rows deleted; the category recounts run even when it is
                // 0.
                result = query.ExecuteNonQuery(deleteSql);

                // The recounts run after the delete, so COUNT(*) no longer includes this product.
                if (product.CategoryId > 0)
                {
                    string updateCategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";
                    // Unlike insert and update, no earlier statement on this query bound
                    // @CategoryId, so it is created here just before the recount.
                    query.CreateParameter<int>("@CategoryId", product.CategoryId, DbType.Int32);
                    //更新一级分类商品数量
                    query.ExecuteNonQuery(updateCategoryProductCount);
                }
                if (product.Level2CategoryId > 0)
                {
                    string updateLevel2CategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";
                    // Bound here for the same reason as @CategoryId above.
                    query.CreateParameter<int>("@Level2CategoryId", product.Level2CategoryId, DbType.Int32);
                    //更新二级分类商品数量
                    query.ExecuteNonQuery(updateLevel2CategoryProductCount);
                }
            }

            return result;
        }

        /// <summary>
        /// 批量删除商品
        /// </summary>
        /// <param name="productIds">商品ID列表</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int DeleteProducts(IEnumerable<int> productIds)
        {
            int result = 0;

            // The ids are joined into text and placed directly in the IN list instead of being
            // bound as parameters.
            string strProductIds = StringHelper.Join<int>(productIds);

            string deleteSql = string.Format("DELETE FROM [Product] WHERE [ProductId] IN ({0})", strProductIds);

            // Products are loaded before the delete so their category ids are still readable;
            // SampleFields includes CategoryId and Level2CategoryId. Ids with no row are simply
            // absent from this list.
            List<Product> products = GetProductList(productIds);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // result counts every product row the single DELETE removed.
                result = query.ExecuteNonQuery(deleteSql);

                // Each product triggers its own recount, so a category shared by several deleted
                // products is recounted more than once; the stored count ends up the same.
                foreach (Product product in products)
                {
                    if (product.CategoryId > 0)
                    {
                        string updateCategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [CategoryId] = @CategoryId) WHERE [CategoryId] = @CategoryId";
                        query.CreateParameter<int>("@CategoryId", product.CategoryId, DbType.Int32);
                        //更新一级分类商品数量
                        query.ExecuteNonQuery(updateCategoryProductCount);
                    }
                    if (product.Level2CategoryId > 0)
                    {
                        string updateLevel2CategoryProductCount = "UPDATE [Category] SET [ProductCount] = (SELECT COUNT(*) FROM [Product] WHERE [Level2CategoryId] = @Level2CategoryId) WHERE [CategoryId] = @Level2CategoryId";
                        query.CreateParameter<int>("@Level2CategoryId", product.Level2CategoryId, DbType.Int32);
                        //更新二级分类商品数量
                        query.ExecuteNonQuery(updateLevel2CategoryProductCount);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 取得某商品详细信息
        /// </summary>
        /// <param name="productId">商品ID</param>
        /// <returns></returns>
        public Product GetProduct(int productId)
        {
            Product product = null;

            // SELECT * loads every column, including Detail, unlike the list reads that use
            // SampleFields.
            string selectSql = "SELECT * FROM [Product] WHERE [ProductId] = @ProductId LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ProductId", productId, DbType.Int32);

                // DeleteProduct treats a null result from here as no such product.
                product = query.QueryForEntity<Product>(selectSql);
            }

            return product;
        }

        /// <summary>
        /// 取得最大的商品ID
        /// </summary>
        /// <returns></returns>
        public int GetMaxProductId()
        {
            int result = 0;

            // IFNULL turns the NULL that MAX gives on an empty table into 0, so an empty Product
            // table yields 0.
            string selectSql = "SELECT IFNULL(MAX([ProductId]), 0) FROM [Product]";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                result = query.ExecuteScalar<int>(selectSql);
            }

            return result;
        }

        /// <summary>
        /// 取得最新的商品列表
        /// </summary>
        /// <param name="number">数量</param>
        /// <returns></returns>
        public List<Product> GetTopNewProductList(int number)
        {
            List<Product> result = null;

            // number is an int formatted into the SQL text, so only a number can follow LIMIT; in
            // SQLite a negative LIMIT sets no upper bound. The newest PublicTime comes first.
            string selectSql = string.Format("SELECT {0} FROM [Product] ORDER BY [PublicTime] DESC LIMIT {1}", SampleFields, number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // Only the SampleFields columns are selected, so entities read here carry no
                // Detail.
                result = query.QueryForEntityList<Product>(selectSql, DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 批量取得商品
        /// </summary>
        /// <param name="productIds">商品ID列表</param>
        /// <returns></returns>
        public List<Product> GetProductList(IEnumerable<int> productIds)
        {
            List<Product> result = null;

            string strProductIds = SleepingTiger.Common.StringHelper.Join<int>(productIds);

            // With no ORDER BY, rows come back in whatever order SQLite yields, not in the order
            // of productIds.
            string selectSql = string.Format("SELECT {0} FROM [Product] WHERE [ProductId] IN ({1})", SampleFields, strProductIds);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                result = query.QueryForEntityList<Product>(selectSql, DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 取得商品分页列表
        /// </summary>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns></returns>
        public List<Product> GetProductPageList(PagerInfo pagerInfo)
        {
            List<Product> result = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.QueryPager.TableName = "[Product]";
                query.QueryPager.PrimaryKey = "[ProductId]";
                // Pages are ordered by ProductId descending, so the highest id comes first.
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                // IsQueryCount is switched on for every paged read in this class.
                query.QueryPager.IsQueryCount = true;

                result = query.QueryPager.QueryForPageEntityList<Product>(DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 取得某类别下的商品分页列表
        /// </summary>
        /// <param name="categoryId">类别ID</param>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns></returns>
        public List<Product> GetProductPageList(int categoryId, PagerInfo pagerInfo)
        {
            List<Product> result = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // One parameter is compared with both columns, so a product is listed when the id
                // is either its first-level or its second-level category.
                string whereString = "([CategoryId] = @CategoryId OR [Level2CategoryId] = @CategoryId)";

                query.QueryPager.TableName = "[Product]";
                query.QueryPager.PrimaryKey = "[ProductId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                query.QueryPager.WhereString = whereString;
                query.QueryPager.IsQueryCount = true;

                // Binding after WhereString is set works because nothing runs until
                // QueryForPageEntityList.
                query.CreateParameter<int>("@CategoryId", categoryId, DbType.Int32);
                
                result = query.QueryPager.QueryForPageEntityList<Product>(DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 搜索商品列表
        /// </summary>
        /// <param name="productFilter">商品搜索实体类</param>
        /// <param name="pagerInfo">分页信息</param>
        /// <returns></returns>
        public List<Product> SearchProductPageList(ProductFilter productFilter, PagerInfo pagerInfo)
        {
            List<Product> result = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.QueryPager.TableName = "[Product]";
                query.QueryPager.PrimaryKey = "[ProductId]";
                query.QueryPager.PKOrderType = DataOrderType.Descending;
                query.QueryPager.ResultFields = SampleFields;
                query.QueryPager.PagerInfo = pagerInfo;
                // buildWhereString returns the condition text and also binds its parameters on
                // this same query, so the query passed in must be the one that executes.
                query.QueryPager.WhereString = buildWhereString(query, productFilter);
                query.QueryPager.IsQueryCount = true;

                result = query.QueryPager.QueryForPageEntityList<Product>(DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 取得首页显示的推荐商品列表
        /// </summary>
        /// <param name="number">取得的个数</param>
        /// <returns></returns>
        public List<Product> GetRecommendProductList(int number)
        {
            List<Product> result = null;

            string selectSql = string.Format("SELECT {0} FROM [Product] WHERE [Recommend] = @Recommend "
                                              + "ORDER BY [PublicTime] DESC LIMIT {1}", SampleFields, number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // Only rows with Recommend true are returned, newest PublicTime first, at most
                // number rows.
                query.CreateParameter<bool>("@Recommend", true, DbType.Boolean);

                result = query.QueryForEntityList<Product>(selectSql, DataReaderFields.SampleFields);
            }

            return result;
        }

        /// <summary>
        /// 批量获得前台首页商品推荐列表
        /// </summary>
        /// <param name="categoryIds">类别ID列表</param>
        /// <param name="number">每个类别获取的数量</param>
        /// <returns></returns>
        public Dictionary<int, List<Product>> GetRecommendProductList(IEnumerable<int> categoryIds, int number)
        {
            Dictionary<int, List<Product>> result = new Dictionary<int, List<Product>>();

            // Only the first-level CategoryId is matched, not Level2CategoryId. LIMIT applies per
            // category because the statement runs once for each id.
            string selectSql = string.Format("SELECT {0} FROM [Product] WHERE [CategoryId] = @CategoryId AND [Recommend] = @Recommend ORDER BY [PublicTime] DESC LIMIT {1}", SampleFields, number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                foreach (int categoryId in categoryIds)
                {
                    // Both parameters are created again on each pass, with the current category
                    // id, before the statement runs.
                    query.CreateParameter<int>("@CategoryId", categoryId, DbType.Int32);
                    query.CreateParameter<bool>("@Recommend", true, DbType.Boolean);

                    using (XSQLiteDbReader reader = query.ExecuteReader(selectSql))
                    {
                        // Every requested category gets an entry, empty when it has no recommended
                        // product. Dictionary.Add throws ArgumentException if categoryIds holds
                        // the same id twice.
                        result.Add(categoryId, new List<Product>());
                        while (reader.Next)
                        {
                            // Rows are mapped with DataReaderFields.SampleFields, alongside the
                            // SampleFields column list of the SELECT.
                            Product product = new Product(reader, DataReaderFields.SampleFields);
                            result[categoryId].Add(product);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 取出需要建立索引的商品列表
        /// </summary>
        /// <param name="number">取出个数</param>
        /// <returns></returns>
        public List<Product> GetProductListForTextIndex(int number)
        {
            List<Product> result = new List<Product>();

            // The Type test sits in the ON clause so that a log row of another type does not count
            // as indexing this product. WHERE L.[TargetId] IS NULL then keeps the products with no
            // product-type log row, in ascending ProductId, at most number rows.
            string selectSql = string.Format("SELECT P.* FROM [Product] AS P LEFT JOIN [TextIndexLog] AS L ON L.[Type] = @Type "
                                          + "AND P.[ProductId] = L.[TargetId] WHERE L.[TargetId] IS NULL ORDER BY P.[ProductId] ASC LIMIT {0}", number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // The enum is cast to byte to match the Byte parameter;
                // GetProductIdListToDeleteTextIndex binds the same value.
                query.CreateParameter<byte>("@Type", (byte)TextIndexType.Product, DbType.Byte);
                
                using (XSQLiteDbReader reader = query.ExecuteReader(selectSql))
                {
                    while (reader.Next)
                    {
                        // P.* selects every column, so the constructor without a field set is used
                        // and Detail is filled.
                        Product product = new Product(reader);
                        result.Add(product);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 取得需要被清除索引的商品ID列表
        /// </summary>
        /// <param name="number">记录条数</param>
        /// <returns></returns>
        public List<int> GetProductIdListToDeleteTextIndex(int number)
        {
            List<int> result = new List<int>();

            // This returns product-type log TargetIds that have no matching product, meaning
            // products already deleted whose index entries should go. The type test is in WHERE
            // because the log is the left table here. Results are in ascending TargetId order, at
            // most number rows.
            string selectSql = string.Format("SELECT L.[TargetId] FROM [TextIndexLog] AS L LEFT JOIN [Product] AS P ON "
                                              + "L.[TargetId] = P.[ProductId] WHERE L.[Type] = @Type AND P.[ProductId] IS NULL ORDER BY L.[TargetId] "
                                              + "ASC LIMIT {0}", number);

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<byte>("@Type", (byte)TextIndexType.Product, DbType.Byte);
                using (XSQLiteDbReader reader = query.ExecuteReader(selectSql))
                {
                    while (reader.Next)
                    {
                        // Column 0 is L.[TargetId], the only selected column.
                        result.Add( reader.Get<int>(0) );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 新增或更新商品属性列表
        /// </summary>
        /// <param name="attributeList">商品属性列表</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int AddOrUpdateProductAttributes(List<ProductAttribute> attributeList)
        {
            int result = 0;

            string insertSql = "INSERT INTO [ProductAttribute]([ProductId], [AttributeGroupId], [Value]) VALUES(@ProductId, @AttributeGroupId, @Value)";
            // The UPDATE also rewrites ProductId and AttributeGroupId, so it can move an attribute
            // to another product or group.
            string updateSql = "UPDATE [ProductAttribute] SET [ProductId] = @ProductId, [AttributeGroupId] = @AttributeGroupId, [Value] = @Value WHERE [ProductAttributeId] = @ProductAttributeId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                //循环增改商品属性表
                foreach (ProductAttribute attr in attributeList)
                {
                    // All four parameters are bound on every pass, including @ProductAttributeId
                    // for inserts, whose SQL does not use it.
                    query.CreateParameter<int>("@ProductId", attr.ProductId, DbType.Int32);
                    query.CreateParameter<int>("@AttributeGroupId", attr.AttributeGroupId, DbType.Int32);
                    query.CreateParameter<string>("@Value", attr.Value, DbType.String);
                    query.CreateParameter<int>("@ProductAttributeId", attr.ProductAttributeId, DbType.Int32);
                    
                    // A ProductAttributeId of 0 or less marks a new attribute to insert; a
                    // positive id updates that row.
                    if (attr.ProductAttributeId > 0)//更新
                    {
                        // result sums affected rows over the whole list: an empty list returns 0,
                        // and the ids of inserted rows are not returned.
                        result += query.ExecuteNonQuery(updateSql);
                    }
                    else//新增
                    {
                        result += query.ExecuteNonQuery(insertSql);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 删除商品属性
        /// </summary>
        /// <param name="productAttributeId">商品属性ID</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int DeleteProductAttribute(int productAttributeId)
        {
            int result = 0;

            string deleteSql = "DELETE FROM [ProductAttribute] WHERE [ProductAttributeId] = @ProductAttributeId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ProductAttributeId", productAttributeId, DbType.Int32);

                // The number of rows removed; 0 means no attribute had that id.
                result = query.ExecuteNonQuery(deleteSql);
            }

            return result;
        }

        /// <summary>
        /// 获得某商品的属性列表
        /// </summary>
        /// <param name="productId">商品ID</param>
        /// <returns></returns>
        public List<ProductAttribute> GetProductAttributeList(int productId)
        {
            List<ProductAttribute> result = null;

            string selectSql = "SELECT * FROM [ProductAttribute] WHERE [ProductId] = @ProductId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@ProductId", productId, DbType.Int32);

                // SELECT * maps every column of each attribute of the product; no ORDER BY is
                // given.
                result = query.QueryForEntityList<ProductAttribute>(selectSql);
            }

            return result;
        }

        /// <summary>
        /// 新增属性组
        /// </summary>
        /// <param name="attributeGroup">属性组实体类</param>
        /// <returns>新建属性组ID</returns>
        public int AddAttributeGroup(AttributeGroup attributeGroup)
        {
            int newAttributeGroupId = 0;

            string insertSql = "INSERT INTO [AttributeGroup]([Name], [Title], [Type], [SortOrder]) VALUES(@Name, @Title, @Type, @SortOrder)";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<string>("@Name", attributeGroup.Name, DbType.String);
                query.CreateParameter<string>("@Title", attributeGroup.Title, DbType.String);
                // Type is an enum stored as a byte.
                query.CreateParameter<byte>("@Type", (byte)attributeGroup.Type, DbType.Byte);
                query.CreateParameter<int>("@SortOrder", attributeGroup.SortOrder, DbType.Int32);

                // As in InsertProduct, the row count is replaced by last_insert_rowid() only when
                // the insert changed a row; otherwise 0 is returned.
                newAttributeGroupId = query.ExecuteNonQuery(insertSql);
                if (newAttributeGroupId > 0)
                {
                    newAttributeGroupId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");
                }
            }

            return newAttributeGroupId;
        }

        /// <summary>
        /// 更新商品属性组
        /// </summary>
        /// <param name="attributeGroup">属性组实体类</param>
        /// <returns>大于0成功，等于0失败</returns>
        public int UpdateAttributeGroup(AttributeGroup attributeGroup)
        {
            int result = 0;

            string updateSql = "UPDATE [AttributeGroup] SET [Name] = @Name, [Title] = @Title, [SortOrder] = @SortOrder "
                               + "WHERE [AttributeGroupId] = @AttributeGroupId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@AttributeGroupId", attributeGroup.AttributeGroupId, DbType.Int32);
                query.CreateParameter<string>("@Name", attributeGroup.Name, DbType.String);
                query.CreateParameter<string>("@Title", attributeGroup.Title, DbType.String);
                query.CreateParameter<byte>("@Type", (byte)attributeGroup.Type, DbType.Byte);
                query.CreateParameter<int>("@SortOrder", attributeGroup.SortOrder, DbType.Int32);

                // The rows changed; 0 when no group has that AttributeGroupId.
                result = query.ExecuteNonQuery(updateSql);
            }

            return result;
        }

        /// <summary>
        /// 删除商品属性组
        /// </summary>
        /// <param name="attributeGroupId">属性组ID</param>
        /// <returns>属性组删除成功的对象数量</returns>
        public int DeleteAttributeGroup(int attributeGroupId)
        {
            int result = 0;

            string deleteSql = "DELETE FROM [AttributeGroup] WHERE [AttributeGroupId] = @AttributeGroupId";
            string deleteProductAttrSql = "DELETE FROM [ProductAttribute] WHERE [AttributeGroupId] = @AttributeGroupId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@AttributeGroupId", attributeGroupId, DbType.Int32);

                // The group is deleted first and result holds only that count. The product
                // attribute rows of the group are then removed whether or not the group row
                // existed, and their count is not returned.
                result = query.ExecuteNonQuery(deleteSql);
                query.ExecuteNonQuery(deleteProductAttrSql);
            }

            return result;
        }

        /// <summary>
        /// 取得某属性组详细信息
        /// </summary>
        /// <param name="attributeGroupId">属性组ID</param>
        /// <returns></returns>
        public AttributeGroup GetAttributeGroup(int attributeGroupId)
        {
            AttributeGroup attributeGroup = null;

            // LIMIT 1 caps the read at one row.
            string selectSql = "SELECT * FROM [AttributeGroup] WHERE [AttributeGroupId] = @AttributeGroupId LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@AttributeGroupId", attributeGroupId, DbType.Int32);

                attributeGroup = query.QueryForEntity<AttributeGroup>(selectSql);
            }

            return attributeGroup;
        }

        /// <summary>
        /// 取得商品属性组列表(按ID键值对)
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, AttributeGroup> GetAllAttributeGroupDic()
        {
            // This empty dictionary is replaced by the one QueryForEntityDictionary builds.
            Dictionary<int, AttributeGroup> result = new Dictionary<int, AttributeGroup>();

            string selectSql = "SELECT * FROM [AttributeGroup] ORDER BY [SortOrder] ASC";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // Each group is keyed by its AttributeGroupId column value; the SQL reads rows in
                // ascending SortOrder.
                result = query.QueryForEntityDictionary<int, AttributeGroup>(selectSql, "AttributeGroupId");
            }

            return result;
        }

        #region private function

        /// <summary>
        /// 构建Where语句
        /// </summary>
        /// <param name="query">数据查询组件</param>
        /// <param name="productFilter">商品搜索实体类</param>
        /// <returns></returns>
        private string buildWhereString(SQLiteQuery query, ProductFilter productFilter)
        {
            // Each filter that has a value appends a condition ending in " AND " and binds its own
            // parameter on query. The constant 1 = 1 closes the chain so the text never ends in
            // AND; with every filter null or empty, the result is just 1 = 1.
            string whereString = string.Empty;

            if (!string.IsNullOrEmpty(productFilter.Keywords))
            {
                whereString += "([Name] LIKE @Keywords OR [Detail] LIKE @Keywords) AND ";
                // Keywords are wrapped in % so LIKE matches them anywhere in Name or Detail; a %
                // or _ inside the keywords also acts as a LIKE wildcard. Example: keywords tea
                // give @Keywords = %tea%.
                query.CreateParameter<string>("@Keywords", "%" + productFilter.Keywords + "%", DbType.String);
            }

            // Nullable filters apply only when they have a value. CategoryId here matches the
            // first level only, unlike the category page list, which checks both columns.
            if (productFilter.CategoryId != null)
            {
                whereString += "[CategoryId] = @CategoryId AND ";
                query.CreateParameter<int>("@CategoryId", productFilter.CategoryId.Value, DbType.Int32);
            }

            if (productFilter.Level2CategoryId != null)
            {
                whereString += "[Level2CategoryId] = @Level2CategoryId AND ";
                query.CreateParameter<int>("@Level2CategoryId", productFilter.Level2CategoryId.Value, DbType.Int32);
            }

            if (productFilter.StartPublicTime != null)
            {
                // Both PublicTime bounds are inclusive, so a start and an end give a closed range.
                whereString += "[PublicTime] >= @StartPublicTime AND ";
                query.CreateParameter<DateTime>("@StartPublicTime", productFilter.StartPublicTime.Value, DbType.DateTime);
            }

            if (productFilter.EndPublicTime != null)
            {
                whereString += "[PublicTime] <= @EndPublicTime AND ";
                query.CreateParameter<DateTime>("@EndPublicTime", productFilter.EndPublicTime.Value, DbType.DateTime);
            }



            if (productFilter.EnableComment != null)
            {
                whereString += "[EnableComment] = @EnableComment AND ";
                query.CreateParameter<bool>("@EnableComment", productFilter.EnableComment.Value, DbType.Boolean);
            }

            if (productFilter.Recommend != null)
            {
                whereString += "[Recommend] = @Recommend AND ";
                query.CreateParameter<bool>("@Recommend", productFilter.Recommend.Value, DbType.Boolean);
            }

            // Example: Keywords tea with CategoryId 3 gives ([Name] LIKE @Keywords OR [Detail]
            // LIKE @Keywords) AND [CategoryId] = @CategoryId AND 1 = 1.
            whereString += "1 = 1";

            return whereString;
        }

        #endregion
    }
}
