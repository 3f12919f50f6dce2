/*
 * Exercises product data access on a new database per test. It checks that per-category
 * ProductCount is kept at both category levels through inserts, moves and deletes. It covers
 * listing by ids, newness and recommendation, paged lists and searches on each filter field, and
 * the text-index backlog. It also keeps attribute groups and per-product attribute values. A
 * helper sets publish times from the next product id, so ordering and date filters are
 * predictable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BizPortal.Entity;
using BizPortal.Filter;
using BizPortal.SQLiteDAL;

using SleepingTiger.Model;

using Xunit;

namespace BizPortal.Tests
{
    public class ProductDaoTests : DatabaseTest
    {
        private readonly ProductDao productDao = new ProductDao();
        private readonly CategoryDao categoryDao = new CategoryDao();

        /// <summary>
        /// Uses the same text for the name and the URL name.
        /// </summary>
        private int insertCategory(string urlName)
        {
            return categoryDao.InsertCategory(new Category { Name = urlName, UrlName = urlName });
        }

        /// <summary>
        /// Product n is published on day n of January 2026.
        /// </summary>
        private int insertProduct(string name, int categoryId, int level2CategoryId = 0, bool recommend = false, bool enableComment = true, string detail = null)
        {
            // In a fresh database the next id is max + 1, so the nth product is published on day
            // n. A 32nd product would make the DateTime constructor throw.
            int day = productDao.GetMaxProductId() + 1;
            return productDao.InsertProduct(new Product { Name = name, CategoryId = categoryId, Level2CategoryId = level2CategoryId, Recommend = recommend, EnableComment = enableComment, Detail = detail, PublicTime = new DateTime(2026, 1, day) });
        }

        /// <summary>
        /// Reads the counter kept on the category row by ProductDao.
        /// </summary>
        private int productCount(int categoryId)
        {
            return categoryDao.GetCategory(categoryId).ProductCount;
        }

        [Fact]
        public void ProductsAreKeptAndProductCountsFollowAtBothLevels()
        {
            int tea = insertCategory("tea");
            int green = insertCategory("green");
            int cups = insertCategory("cups");
            int first = insertProduct("Sencha", tea, green, true, true, "Steamed");
            int second = insertProduct("Oolong", tea);
            int third = insertProduct("Mug", cups);
            // Tea counts the first and second products; green counts only the first, through its
            // level-2 id; cups counts the third.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { productCount(tea), productCount(green), productCount(cups) });

            Product product = productDao.GetProduct(first);
            Assert.Equal("Steamed", product.Detail);
            Assert.True(product.Recommend);
            Assert.Equal(new DateTime(2026, 1, 1), product.PublicTime);
            // Insert leaves UpdateTime unset; only UpdateProduct stamps it with the current time.
            Assert.Equal(DateTime.MinValue, product.UpdateTime);
            product.Name = "Gyokuro";
            Assert.Equal(first, productDao.UpdateProduct(product));
            Assert.Equal("Gyokuro", productDao.GetProduct(first).Name);
            Assert.True(productDao.GetProduct(first).UpdateTime > DateTime.Now.AddMinutes(-1));
            Assert.Equal(third, productDao.GetMaxProductId());

            Assert.Equal(1, productDao.DeleteProduct(third));
            Assert.Equal(0, productCount(cups));
            // A second delete of the same id finds no row and returns 0.
            Assert.Equal(0, productDao.DeleteProduct(third));
            Assert.Equal(2, productDao.DeleteProducts(new[] { first, second }));
            Assert.Equal(new[] { 0, 0 }, new[] { productCount(tea), productCount(green) });
            Assert.Null(productDao.GetProduct(first));
        }

        [Fact]
        public void MovedProductRecountsOldAndNewCategoryAtEachLevel()
        {
            int tea = insertCategory("tea");
            int cups = insertCategory("cups");
            int green = insertCategory("green");
            int black = insertCategory("black");
            int first = insertProduct("Sencha", tea, green);
            insertProduct("Matcha", tea, green);

            Product product = productDao.GetProduct(first);
            product.CategoryId = cups;
            productDao.UpdateProduct(product);
            // Changing only the level-1 category moves one from tea to cups, while green, still
            // the level-2 category of both, stays at 2.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { productCount(tea), productCount(cups), productCount(green) });

            product = productDao.GetProduct(first);
            product.Level2CategoryId = black;
            productDao.UpdateProduct(product);
            // Changing the level-2 category then moves one from green to black.
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { productCount(tea), productCount(cups), productCount(green), productCount(black) });
        }

        [Fact]
        public void ProductsAreListedByIdsNewnessAndRecommendation()
        {
            int tea = insertCategory("tea");
            int cups = insertCategory("cups");
            int first = insertProduct("Sencha", tea, 0, true);
            int second = insertProduct("Oolong", tea);
            int third = insertProduct("Matcha", tea, 0, true);
            int fourth = insertProduct("Mug", cups, 0, true);

            // Newest by publish time: the fourth product (day 4), then the third.
            Assert.Equal(new[] { fourth, third }, productDao.GetTopNewProductList(2).Select(p => p.ProductId));
            Assert.Equal(new[] { first, third }, productDao.GetProductList(new[] { first, third }).Select(p => p.ProductId));
            // Every recommended product, newest first. The second product is not recommended and
            // is left out.
            Assert.Equal(new[] { fourth, third, first }, productDao.GetRecommendProductList(5).Select(p => p.ProductId));

            Dictionary<int, List<Product>> recommended = productDao.GetRecommendProductList(new[] { tea, cups }, 1);
            // Keyed by category id, with at most one product each: tea's newest recommended
            // product is the third, not the first.
            Assert.Equal(new[] { third }, recommended[tea].Select(p => p.ProductId));
            Assert.Equal(new[] { fourth }, recommended[cups].Select(p => p.ProductId));
        }

        [Fact]
        public void ProductPagesCountAllAndSearchesNarrowByEachField()
        {
            int tea = insertCategory("tea");
            int green = insertCategory("green");
            insertProduct("Sencha", tea, green, false, true, "steamed leaves");
            insertProduct("Oolong", tea, 0, true, false);
            insertProduct("Matcha", green);

            PagerInfo pagerInfo = new PagerInfo { PageIndex = 2, PageSize = 2 };
            // Newest first, page 1 holds Matcha and Oolong, leaving Sencha on page 2; RecordCount
            // is set to all 3.
            Assert.Equal(new[] { "Sencha" }, productDao.GetProductPageList(pagerInfo).Select(p => p.Name));
            Assert.Equal(3, pagerInfo.RecordCount);
            pagerInfo = new PagerInfo { PageIndex = 1, PageSize = 10 };
            // The category page includes Matcha, whose level-1 category is green, and Sencha,
            // whose level-2 category is green.
            Assert.Equal(new[] { "Matcha", "Sencha" }, productDao.GetProductPageList(green, pagerInfo).Select(p => p.Name));
            Assert.Equal(2, pagerInfo.RecordCount);

            Func<ProductFilter, IEnumerable<string>> search = filter => productDao.SearchProductPageList(filter, new PagerInfo { PageIndex = 1, PageSize = 10 }).Select(p => p.Name);
            // An empty filter returns everything newest first: days 3, 2, 1.
            Assert.Equal(new[] { "Matcha", "Oolong", "Sencha" }, search(new ProductFilter()));
            // "steamed" appears only in Sencha's detail text.
            Assert.Equal(new[] { "Sencha" }, search(new ProductFilter { Keywords = "steamed" }));
            // Matches the level-1 category only, so Matcha, whose green is level 1, does not
            // appear.
            Assert.Equal(new[] { "Oolong", "Sencha" }, search(new ProductFilter { CategoryId = tea }));
            // Matches the level-2 category only, so Matcha is left out here although it shares
            // green.
            Assert.Equal(new[] { "Sencha" }, search(new ProductFilter { Level2CategoryId = green }));
            // Both publish-time bounds are inclusive, so Oolong, published on day 2, appears in
            // each.
            Assert.Equal(new[] { "Matcha", "Oolong" }, search(new ProductFilter { StartPublicTime = new DateTime(2026, 1, 2) }));
            Assert.Equal(new[] { "Oolong", "Sencha" }, search(new ProductFilter { EndPublicTime = new DateTime(2026, 1, 2) }));
            Assert.Equal(new[] { "Oolong" }, search(new ProductFilter { EnableComment = false }));
            Assert.Equal(new[] { "Oolong" }, search(new ProductFilter { Recommend = true }));
        }

        [Fact]
        public void TextIndexBacklogEmptiesOnceLoggedAndOnlyDeletedProductsAreReported()
        {
            TextIndexDao textIndexDao = new TextIndexDao();
            int first = insertProduct("Sencha", 0);
            int second = insertProduct("Oolong", 0);
            // Log entries for articles, including one sharing the first product's id, must not
            // count as indexing products.
            textIndexDao.UpdateTextIndexLog(new Article { ArticleId = first });
            textIndexDao.UpdateTextIndexLog(new Article { ArticleId = 99 });

            // Neither product has a product log entry yet, so both are pending.
            Assert.Equal(new[] { first, second }, productDao.GetProductListForTextIndex(10).Select(p => p.ProductId));

            textIndexDao.UpdateTextIndexLog(productDao.GetProduct(first));
            textIndexDao.UpdateTextIndexLog(productDao.GetProduct(second));
            Assert.Empty(productDao.GetProductListForTextIndex(10));
            // Nothing is reported for deletion while both logged products still exist.
            Assert.Empty(productDao.GetProductIdListToDeleteTextIndex(10));

            productDao.DeleteProduct(second);
            // Once deleted, a product that has a log entry is reported for index removal.
            Assert.Equal(new[] { second }, productDao.GetProductIdListToDeleteTextIndex(10));
        }

        [Fact]
        public void AttributeGroupsAndProductAttributesAreKept()
        {
            int weight = productDao.AddAttributeGroup(new AttributeGroup { Name = "weight", Title = "Weight", Type = 2, SortOrder = 2 });
            int origin = productDao.AddAttributeGroup(new AttributeGroup { Name = "origin", Title = "Origin", Type = 1, SortOrder = 1 });
            AttributeGroup group = productDao.GetAttributeGroup(weight);
            group.Title = "Net weight";
            group.Type = 3;
            // UpdateAttributeGroup returns the 1 row it changed.
            Assert.Equal(1, productDao.UpdateAttributeGroup(group));
            Assert.Equal("Net weight", productDao.GetAttributeGroup(weight).Title);
            // Type stays 2 although it was set to 3 before the update.
            Assert.Equal(2, productDao.GetAttributeGroup(weight).Type);
            // Origin comes first, following SortOrder 1 before 2 rather than insertion order.
            Assert.Equal(new[] { origin, weight }, productDao.GetAllAttributeGroupDic().Keys);

            // Product 5 need not exist; attributes are stored by ids alone.
            productDao.AddOrUpdateProductAttributes(new List<ProductAttribute>
            {
                new ProductAttribute { ProductId = 5, AttributeGroupId = weight, Value = "100 g" },
                new ProductAttribute { ProductId = 5, AttributeGroupId = origin, Value = "Uji" }
            });
            List<ProductAttribute> attributes = productDao.GetProductAttributeList(5);
            attributes[0].Value = "250 g";
            // An attribute that already has its id is updated in place, and 1 is returned.
            Assert.Equal(1, productDao.AddOrUpdateProductAttributes(new List<ProductAttribute> { attributes[0] }));
            Assert.Equal(new[] { "250 g", "Uji" }, productDao.GetProductAttributeList(5).Select(a => a.Value));

            Assert.Equal(1, productDao.DeleteProductAttribute(attributes[1].ProductAttributeId));
            // Deleting the weight group also removes the weight attribute, and the origin
            // attribute was deleted directly, so the product has none left.
            Assert.Equal(1, productDao.DeleteAttributeGroup(weight));
            Assert.Null(productDao.GetAttributeGroup(weight));
            Assert.Empty(productDao.GetProductAttributeList(5));
        }
    }
}
