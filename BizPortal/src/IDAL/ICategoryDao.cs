/*
 * Declares two parallel sets of category operations, one for Category and one for ArticleCategory.
 * Each set can insert, update, delete, get a category by id, and return all categories in an
 * int-keyed dictionary.
 */
using System.Collections.Generic;

using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Product and article category data access
    /// </summary>
    public interface ICategoryDao
    {
        int InsertCategory(Category category);

        int UpdateCategory(Category category);

        int DeleteCategory(int categoryId);

        Category GetCategory(int categoryId);

        Dictionary<int, Category> GetAllCategoryDic();

        int InsertArticleCategory(ArticleCategory category);

        int UpdateArticleCategory(ArticleCategory category);

        int DeleteArticleCategory(int categoryId);

        ArticleCategory GetArticleCategory(int categoryId);

        Dictionary<int, ArticleCategory> GetAllArticleCategoryDic();
    }
}
