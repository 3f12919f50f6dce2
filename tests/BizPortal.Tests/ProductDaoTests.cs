using System;

using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using Xunit;

namespace BizPortal.Tests
{
    public class ProductDaoTests : DatabaseTest
    {
        private readonly ProductDao productDao = new ProductDao();

        [Fact]
        public void InsertedProductIsReadBack()
        {
            int productId = productDao.InsertProduct(new Product { Name = "Tea", Detail = "Green tea", Recommend = true, PublicTime = new DateTime(2026, 1, 2), EnableComment = true });

            Product product = productDao.GetProduct(productId);

            Assert.True(productId > 0);
            Assert.Equal("Tea", product.Name);
            Assert.Equal("Green tea", product.Detail);
            Assert.True(product.Recommend);
            Assert.Equal(new DateTime(2026, 1, 2), product.PublicTime);
            Assert.Equal(DateTime.MinValue, product.UpdateTime);
            Assert.Equal(0, product.TotalComment);
        }
    }
}
