/*
 * Exercises CategoryDao's product categories and article categories, which use parallel sets of
 * methods held to the same rules. For each kind the tests check four things: that an edit
 * round-trips, that the full dictionary comes back in a fixed order, that deleting a parent moves
 * its children to the top level, and that a url name already taken by another category of that
 * kind gives -1.
 */
using System.Collections.Generic;

using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using Xunit;

namespace BizPortal.Tests
{
    public class CategoryDaoTests : DatabaseTest
    {
        private readonly CategoryDao categoryDao = new CategoryDao();

        [Fact]
        public void ProductCategoriesAreKeptAndChildrenMoveUpOnDelete()
        {
            int tea = categoryDao.InsertCategory(new Category { Name = "Tea", UrlName = "tea", SortOrder = 2 });
            int green = categoryDao.InsertCategory(new Category { Name = "Green", UrlName = "green", ParentId = tea, SortOrder = 1 });

            Category category = categoryDao.GetCategory(green);
            category.Name = "Green tea";
            Assert.Equal(green, categoryDao.UpdateCategory(category));
            Dictionary<int, Category> categories = categoryDao.GetAllCategoryDic();
            // Keys are compared as a sequence, so this checks order as well: green comes first
            // although tea was inserted first.
            Assert.Equal(new[] { green, tea }, categories.Keys);
            Assert.Equal("Green tea", categories[green].Name);
            Assert.Equal(tea, categories[green].ParentId);

            // Deleting the parent returns 1 and keeps the child, with its ParentId reset to 0.
            Assert.Equal(1, categoryDao.DeleteCategory(tea));
            Assert.Null(categoryDao.GetCategory(tea));
            Assert.Equal(0, categoryDao.GetCategory(green).ParentId);
        }

        [Fact]
        public void ProductCategoryUrlNameInUseGivesMinusOne()
        {
            int tea = categoryDao.InsertCategory(new Category { Name = "Tea", UrlName = "tea" });
            int cups = categoryDao.InsertCategory(new Category { Name = "Cups", UrlName = "cups" });

            // A UrlName already used gives -1 on insert, and also on update of a different
            // category.
            Assert.Equal(-1, categoryDao.InsertCategory(new Category { Name = "Tea 2", UrlName = "tea" }));
            Assert.Equal(-1, categoryDao.UpdateCategory(new Category { CategoryId = cups, Name = "Cups", UrlName = "tea" }));
            // Updating a category with its own unchanged UrlName is not a clash, so it returns the
            // id.
            Assert.Equal(tea, categoryDao.UpdateCategory(new Category { CategoryId = tea, Name = "Black tea", UrlName = "tea" }));
            Assert.Equal("Black tea", categoryDao.GetCategory(tea).Name);
        }

        [Fact]
        public void ArticleCategoriesAreKeptAndChildrenMoveUpOnDelete()
        {
            int news = categoryDao.InsertArticleCategory(new ArticleCategory { Name = "News", UrlName = "news", SortOrder = 2 });
            int press = categoryDao.InsertArticleCategory(new ArticleCategory { Name = "Press", UrlName = "press", ParentId = news, SortOrder = 1 });
            // This product category shares the url name news. The dictionary and delete count
            // below show that article-category calls leave it out.
            categoryDao.InsertCategory(new Category { Name = "Product news", UrlName = "news" });

            ArticleCategory category = categoryDao.GetArticleCategory(press);
            category.Name = "Press releases";
            Assert.Equal(press, categoryDao.UpdateArticleCategory(category));
            Dictionary<int, ArticleCategory> categories = categoryDao.GetAllArticleCategoryDic();
            // Keys are compared in order: press comes before news, the parent inserted first.
            Assert.Equal(new[] { press, news }, categories.Keys);
            Assert.Equal("Press releases", categories[press].Name);
            Assert.Equal(news, categories[press].ParentId);

            // Returns 1 even though a product category has the same url name.
            Assert.Equal(1, categoryDao.DeleteArticleCategory(news));
            Assert.Null(categoryDao.GetArticleCategory(news));
            Assert.Equal(0, categoryDao.GetArticleCategory(press).ParentId);
        }

        [Fact]
        public void ArticleCategoryUrlNameInUseGivesMinusOne()
        {
            int news = categoryDao.InsertArticleCategory(new ArticleCategory { Name = "News", UrlName = "news" });
            int tips = categoryDao.InsertArticleCategory(new ArticleCategory { Name = "Tips", UrlName = "tips" });

            // Article categories give -1 for a taken UrlName, just as product categories do.
            Assert.Equal(-1, categoryDao.InsertArticleCategory(new ArticleCategory { Name = "News 2", UrlName = "news" }));
            Assert.Equal(-1, categoryDao.UpdateArticleCategory(new ArticleCategory { CategoryId = tips, Name = "Tips", UrlName = "news" }));
            // Keeping its own UrlName is allowed and returns the category's id.
            Assert.Equal(news, categoryDao.UpdateArticleCategory(new ArticleCategory { CategoryId = news, Name = "Latest", UrlName = "news" }));
            Assert.Equal("Latest", categoryDao.GetArticleCategory(news).Name);
        }
    }
}
