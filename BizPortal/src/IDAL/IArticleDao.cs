/*
 * Declares the article storage operations. They cover inserting, updating and deleting single
 * articles or whole id lists, lookups by id or by source address, and paged and filtered lists.
 * Two batch queries feed a text index.
 */
using System.Collections.Generic;

using BizPortal.Entity;
using BizPortal.Filter;

using SleepingTiger.Model;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Article data access
    /// </summary>
    public interface IArticleDao
    {
        int InsertArticle(Article article);

        int UpdateArticle(Article article);

        int DeleteArticle(int articleId);

        int DeleteArticles(IEnumerable<int> articleIds);

        Article GetArticle(int articleId);

        Article GetArticle(string sourceUrl);

        int GetMaxArticleId();

        /// <summary>
        /// Besides the article, this also fills PrevArticle and NextArticle, as the Article entity
        /// describes.
        /// </summary>
        Article GetArticleDetail(int articleId);

        List<Article> GetTopNewArticleList(int number);

        List<Article> GetArticleList(IEnumerable<int> articleIds);

        List<Article> GetArticlePageList(PagerInfo pagerInfo);

        List<Article> GetArticlePageList(int categoryId, PagerInfo pagerInfo);

        List<Article> SearchArticlePageList(ArticleFilter articleFilter, PagerInfo pagerInfo);

        List<Article> GetArticleListForTextIndex(int number);

        /// <summary>
        /// Pairs with GetArticleListForTextIndex: one gives articles to index and the other gives
        /// ids whose index entries are to be removed, in batches sized by number.
        /// </summary>
        List<int> GetArticleIdListToDeleteTextIndex(int number);
    }
}
