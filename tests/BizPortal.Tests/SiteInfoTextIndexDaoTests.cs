/*
 * Checks site-wide counts and text-index log upkeep on a new database per test. Products,
 * articles, topics, attachments and comments are inserted, and SiteInfoDao is expected to total
 * them per kind and per owner type, with unvalidated comments counted apart. The text-index log
 * keeps one row per type and target id. Logging again refreshes that row's time, and each delete
 * removes only rows of its own type.
 */
using BizPortal.Common;
using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using Xunit;

namespace BizPortal.Tests
{
    public class SiteInfoTextIndexDaoTests : DatabaseTest
    {
        [Fact]
        public void SiteInfoCountsEveryKindOfItem()
        {
            int productId = new ProductDao().InsertProduct(new Product { Name = "Sencha" });
            new ProductDao().InsertProduct(new Product { Name = "Oolong" });
            new ArticleDao().InsertArticle(new Article { Title = "News" });
            new TopicDao().InsertTopic(new Topic { Title = "Help", UrlName = "help" });
            AttachFileDao attachFileDao = new AttachFileDao();
            attachFileDao.InsertAttachFile(new AttachFile { Name = "a.pdf", BelongType = AttachBelongTypes.Product });
            attachFileDao.InsertAttachFile(new AttachFile { Name = "b.pdf", BelongType = AttachBelongTypes.Article });
            attachFileDao.InsertAttachFile(new AttachFile { Name = "c.pdf", BelongType = AttachBelongTypes.Topic });
            attachFileDao.InsertAttachFile(new AttachFile { Name = "d.pdf", BelongType = AttachBelongTypes.Topic });
            CommentDao commentDao = new CommentDao();
            // Of these seven comments, three are unvalidated: one Board, one Product and one
            // Article.
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Board, Validated = false });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Board, Validated = true });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Product, TargetId = productId, Validated = false });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Product, TargetId = productId, Validated = true });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Product, TargetId = productId, Validated = true });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Article, Validated = false });
            commentDao.InsertComment(new Comment { BelongType = CommentBelongTypes.Topic, Validated = true });

            SiteInfo siteInfo = new SiteInfoDao().GetSiteInfo();

            Assert.Equal(new[] { 2, 1, 1 }, new[] { siteInfo.TotalProduct, siteInfo.TotalArticle, siteInfo.TotalTopic });
            // 4 attachments in all: one product, one article and two topic.
            Assert.Equal(new[] { 4, 1, 1, 2 }, new[] { siteInfo.TotalAttach, siteInfo.TotalProductAttach, siteInfo.TotalArticleAttach, siteInfo.TotalTopicAttach });
            // 7 comments, of which 3 are unvalidated, summed over every owner type.
            Assert.Equal(new[] { 7, 3 }, new[] { siteInfo.TotalComment, siteInfo.TotalUnvalidatedComment });
            Assert.Equal(new[] { 2, 1 }, new[] { siteInfo.TotalMessageBoardComment, siteInfo.TotalUnvalidatedMessageBoardComment });
            Assert.Equal(new[] { 3, 1 }, new[] { siteInfo.TotalProductComment, siteInfo.TotalUnvalidatedProductComment });
            Assert.Equal(new[] { 1, 1 }, new[] { siteInfo.TotalArticleComment, siteInfo.TotalUnvalidatedArticleComment });
            Assert.Equal(new[] { 1, 0 }, new[] { siteInfo.TotalTopicComment, siteInfo.TotalUnvalidatedTopicComment });
        }

        [Fact]
        public void TextIndexMarkIsRefreshedAndRemoved()
        {
            TextIndexDao textIndexDao = new TextIndexDao();
            // The {0} placeholder takes the numeric Type, so the same query counts either product
            // or article rows for target 3.
            const string countSql = "SELECT COUNT(*) FROM [TextIndexLog] WHERE [Type] = {0} AND [TargetId] = 3";

            Assert.Equal(1, textIndexDao.UpdateTextIndexLog(new Product { ProductId = 3 }));
            // Same target id as the product, but a separate row, because the log keys on type as
            // well.
            Assert.Equal(1, textIndexDao.UpdateTextIndexLog(new Article { ArticleId = 3 }));
            // Backdates every row, so the next call can be seen to refresh only its own row.
            Execute("UPDATE [TextIndexLog] SET [IndexTime] = '2020-01-01 00:00:00'");
            Assert.Equal(1, textIndexDao.UpdateTextIndexLog(new Product { ProductId = 3 }));

            // Logging the product again left one product row for target 3 rather than adding
            // another.
            Assert.Equal(1, Scalar<int>(string.Format(countSql, (byte)TextIndexType.Product)));
            // Only the product row's time moved forward; the article row keeps the backdated time.
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [TextIndexLog] WHERE [IndexTime] > '2020-01-01 00:00:00'"));

            // Removes only the product row, so the article row for id 3 remains until its own
            // delete below.
            Assert.Equal(1, textIndexDao.DeleteProductTextIndexLog(3));
            Assert.Equal(0, Scalar<int>(string.Format(countSql, (byte)TextIndexType.Product)));
            Assert.Equal(1, textIndexDao.DeleteArticleTextIndexLog(3));
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM [TextIndexLog]"));
        }
    }
}
