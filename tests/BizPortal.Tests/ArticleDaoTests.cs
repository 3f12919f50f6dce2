/*
 * Exercises ArticleDao against the database, with CategoryDao and TextIndexDao as helpers. Each
 * test inserts categories and articles through the helpers below, and sometimes rewrites columns
 * with raw SQL through Execute. It then asserts on what the DAOs read back. Article counts are
 * read from the category rows, so those assertions check that inserts, updates and deletes keep
 * the stored counts in step at both category levels. Many assertions compare ordered sequences, so
 * they fix the sort order of each list call as well as its contents.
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
    public class ArticleDaoTests : DatabaseTest
    {
        private readonly ArticleDao articleDao = new ArticleDao();
        private readonly CategoryDao categoryDao = new CategoryDao();

        private int insertCategory(string urlName)
        {
            return categoryDao.InsertArticleCategory(new ArticleCategory { Name = urlName, UrlName = urlName });
        }

        /// <summary>
        /// Returns the new article's id, which the tests use to address it later. Tests pass 0 for
        /// a category they don't care about.
        /// </summary>
        private int insertArticle(string title, int categoryId, int level2CategoryId = 0, bool enableComment = true, string content = null)
        {
            return articleDao.InsertArticle(new Article { Title = title, CategoryId = categoryId, Level2CategoryId = level2CategoryId, EnableComment = enableComment, Content = content });
        }

        private int articleCount(int categoryId)
        {
            // Reads the ArticleCount stored on the category row, so it shows only what the DAO
            // kept up to date on each write.
            return categoryDao.GetArticleCategory(categoryId).ArticleCount;
        }

        /// <summary>
        /// Gives article n the creation time of day n of January 2026.
        /// </summary>
        private static void setCreateTimesByArticleId()
        {
            // SQLite's || concatenates text, so id 2 gives a date ending in -02. Only ids 1 to 9
            // give a valid day, and each test calling this inserts three articles. Afterwards,
            // creation time follows id order, so newest first means highest id first.
            Execute("UPDATE [Article] SET [CreateTime] = '2026-01-0' || [ArticleId] || ' 00:00:00'");
        }

        [Fact]
        public void ArticlesAreKeptAndArticleCountsFollowAtBothLevels()
        {
            int news = insertCategory("news");
            int press = insertCategory("press");
            int tips = insertCategory("tips");
            int first = insertArticle("First", news, press, true, "Tea leaves");
            int second = insertArticle("Second", news);
            int third = insertArticle("Third", tips);
            // First counts under news and also under press, its second-level category. An article
            // therefore adds one to each of its two categories.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { articleCount(news), articleCount(press), articleCount(tips) });

            Article article = articleDao.GetArticle(first);
            Assert.Equal("Tea leaves", article.Content);
            article.Title = "First again";
            // UpdateArticle returns the article's id, not a row count.
            Assert.Equal(first, articleDao.UpdateArticle(article));
            Assert.Equal("First again", articleDao.GetArticle(first).Title);
            Assert.Equal(third, articleDao.GetMaxArticleId());

            Assert.Equal(1, articleDao.DeleteArticle(third));
            Assert.Equal(0, articleCount(tips));
            // Deleting an id that is already gone affects no rows and gives 0.
            Assert.Equal(0, articleDao.DeleteArticle(third));
            // Only first and second still exist, so the count is 2. The missing id is skipped.
            Assert.Equal(2, articleDao.DeleteArticles(new[] { first, second, third }));
            Assert.Equal(new[] { 0, 0 }, new[] { articleCount(news), articleCount(press) });
            Assert.Null(articleDao.GetArticle(first));
        }

        [Fact]
        public void MovedArticleRecountsOldAndNewCategoryAtEachLevel()
        {
            int news = insertCategory("news");
            int tips = insertCategory("tips");
            int press = insertCategory("press");
            int howTo = insertCategory("how-to");
            int first = insertArticle("First", news, press);
            insertArticle("Second", news, press);

            Article article = articleDao.GetArticle(first);
            // Only the first level changes here: news drops to 1 and tips rises to 1. Press, the
            // unchanged second level, stays at 2.
            article.CategoryId = tips;
            articleDao.UpdateArticle(article);
            Assert.Equal(new[] { 1, 1, 2 }, new[] { articleCount(news), articleCount(tips), articleCount(press) });

            article = articleDao.GetArticle(first);
            // Now only the second level moves: press drops to 1 and howTo rises to 1, while the
            // first-level counts stay as they were.
            article.Level2CategoryId = howTo;
            articleDao.UpdateArticle(article);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { articleCount(news), articleCount(tips), articleCount(press), articleCount(howTo) });
        }

        [Fact]
        public void ArticlesAreFoundBySourceUrlIdsAndNewness()
        {
            int first = insertArticle("First", 0);
            int second = insertArticle("Second", 0);
            int third = insertArticle("Third", 0);
            setCreateTimesByArticleId();
            // SourceUrl is set with raw SQL because the insert helper leaves it unset.
            Execute("UPDATE [Article] SET [SourceUrl] = 'feeds/second' WHERE [ArticleId] = " + second);

            Assert.Equal(second, articleDao.GetArticle("feeds/second").ArticleId);
            Assert.Null(articleDao.GetArticle("feeds/none"));
            // The two newest by creation time, newest first.
            Assert.Equal(new[] { third, second }, articleDao.GetTopNewArticleList(2).Select(a => a.ArticleId));
            // The articles come back newest first, not in the order of the ids passed in.
            Assert.Equal(new[] { third, first }, articleDao.GetArticleList(new[] { first, third }).Select(a => a.ArticleId));
        }

        [Fact]
        public void ArticleDetailHasItsNeighbours()
        {
            int first = insertArticle("First", 0);
            int second = insertArticle("Second", 0, 0, true, "Body");
            int third = insertArticle("Third", 0);

            Article detail = articleDao.GetArticleDetail(second);

            Assert.Equal("Body", detail.Content);
            // PrevArticle is the neighbour inserted after this one and NextArticle the one
            // inserted before it. So the oldest article, first, has no NextArticle.
            Assert.Equal(third, detail.PrevArticle.ArticleId);
            Assert.Equal(first, detail.NextArticle.ArticleId);
            Assert.Null(articleDao.GetArticleDetail(first).NextArticle);
            // An id with no row gives null, not an empty article.
            Assert.Null(articleDao.GetArticleDetail(third + 1));
        }

        [Fact]
        public void ArticlePagesCountAllAndSearchesNarrowByEachField()
        {
            int news = insertCategory("news");
            int press = insertCategory("press");
            insertArticle("First", news, press, true, "green tea");
            insertArticle("Second", news, 0, false);
            insertArticle("Third", press);
            setCreateTimesByArticleId();

            PagerInfo pagerInfo = new PagerInfo { PageIndex = 2, PageSize = 2 };
            // Newest first the order is Third, Second, First, so page 2 of size 2 holds only
            // First. RecordCount is set to all 3 matches, not to the page's length.
            Assert.Equal(new[] { "First" }, articleDao.GetArticlePageList(pagerInfo).Select(a => a.Title));
            Assert.Equal(3, pagerInfo.RecordCount);
            pagerInfo = new PagerInfo { PageIndex = 1, PageSize = 10 };
            // The category filter matches either level: Third has press as its first-level
            // category and First has it as its second.
            Assert.Equal(new[] { "Third", "First" }, articleDao.GetArticlePageList(press, pagerInfo).Select(a => a.Title));
            Assert.Equal(2, pagerInfo.RecordCount);

            Func<ArticleFilter, IEnumerable<string>> search = filter => articleDao.SearchArticlePageList(filter, new PagerInfo { PageIndex = 1, PageSize = 10 }).Select(a => a.Title);
            Assert.Equal(new[] { "Third", "Second", "First" }, search(new ArticleFilter()));
            Assert.Equal(new[] { "Second", "First" }, search(new ArticleFilter { CategoryId = news }));
            Assert.Equal(new[] { "First" }, search(new ArticleFilter { Level2CategoryId = press }));
            Assert.Equal(new[] { "Second" }, search(new ArticleFilter { EnableComment = false }));
            // The start bound is inclusive: midnight of day 2 equals Second's creation time, so
            // Second is included.
            Assert.Equal(new[] { "Third", "Second" }, search(new ArticleFilter { StartCreateTime = new DateTime(2026, 1, 2) }));
            // The end bound is inclusive too, so Second, created exactly at that midnight, is
            // kept.
            Assert.Equal(new[] { "Second", "First" }, search(new ArticleFilter { EndCreateTime = new DateTime(2026, 1, 2) }));
            // "green" appears only in First's content, not in any title.
            Assert.Equal(new[] { "First" }, search(new ArticleFilter { Keywords = "green" }));
        }

        [Fact]
        public void TextIndexBacklogEmptiesOnceLoggedAndDeletedArticlesAreReported()
        {
            TextIndexDao textIndexDao = new TextIndexDao();
            int first = insertArticle("First", 0);
            int second = insertArticle("Second", 0);
            // A log entry for a product with the same id as an article does not count for that
            // article, so both articles stay in the backlog.
            textIndexDao.UpdateTextIndexLog(new Product { ProductId = first });

            Assert.Equal(new[] { first, second }, articleDao.GetArticleListForTextIndex(10).Select(a => a.ArticleId));

            textIndexDao.UpdateTextIndexLog(articleDao.GetArticle(first));
            textIndexDao.UpdateTextIndexLog(articleDao.GetArticle(second));
            // Once both articles are logged, nothing waits for indexing and nothing waits for
            // removal.
            Assert.Empty(articleDao.GetArticleListForTextIndex(10));
            Assert.Empty(articleDao.GetArticleIdListToDeleteTextIndex(10));

            articleDao.DeleteArticle(second);
            // Deleting a logged article puts its id on the removal list.
            Assert.Equal(new[] { second }, articleDao.GetArticleIdListToDeleteTextIndex(10));
        }
    }
}
