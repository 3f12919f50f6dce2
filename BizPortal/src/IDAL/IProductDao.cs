/*
 * Declares product storage together with the attribute data attached to products. Products get
 * inserts, updates, deletes, lookups, paged and filtered lists, recommended lists and text index
 * batches. Attribute values are saved in batches, and the attribute groups that define them have
 * their own operations.
 */
using System.Collections.Generic;

using BizPortal.Entity;
using BizPortal.Filter;

using SleepingTiger.Model;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Product and product attribute data access
    /// </summary>
    public interface IProductDao
    {
        int InsertProduct(Product product);

        int UpdateProduct(Product product);

        int DeleteProduct(int productId);

        int DeleteProducts(IEnumerable<int> productIds);

        Product GetProduct(int productId);

        int GetMaxProductId();

        List<Product> GetTopNewProductList(int number);

        List<Product> GetProductList(IEnumerable<int> productIds);

        List<Product> GetProductPageList(PagerInfo pagerInfo);

        List<Product> GetProductPageList(int categoryId, PagerInfo pagerInfo);

        List<Product> SearchProductPageList(ProductFilter productFilter, PagerInfo pagerInfo);

        List<Product> GetRecommendProductList(int number);

        Dictionary<int, List<Product>> GetRecommendProductList(IEnumerable<int> categoryIds, int number);

        /// <summary>
        /// This query and the next feed a text index in batches sized by number: one gives the
        /// products to index and the other gives the ids whose entries are to be removed.
        /// </summary>
        List<Product> GetProductListForTextIndex(int number);

        List<int> GetProductIdListToDeleteTextIndex(int number);

        /// <summary>
        /// One call handles a mixed list, where a zero ProductAttributeId on an entry marks a new
        /// value rather than a stored one.
        /// </summary>
        int AddOrUpdateProductAttributes(List<ProductAttribute> attributeList);

        int DeleteProductAttribute(int productAttributeId);

        List<ProductAttribute> GetProductAttributeList(int productId);

        int AddAttributeGroup(AttributeGroup attributeGroup);

        int UpdateAttributeGroup(AttributeGroup attributeGroup);

        int DeleteAttributeGroup(int attributeGroupId);

        AttributeGroup GetAttributeGroup(int attributeGroupId);

        Dictionary<int, AttributeGroup> GetAllAttributeGroupDic();
    }
}
