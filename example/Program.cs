/*
 * Runs a one-shot demonstration of the data access layer against SQLite. When the configured file
 * is missing, it first builds the database from BizPortal.sql in the application's base directory.
 * It then inserts a category of each kind, a product, an article, a channel with a topic, and a
 * validated comment. Finally it prints the stored counts, each channel's topic titles and every
 * SiteInfo property. On later runs the categories are looked up again instead of added.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using SleepingTiger.DataAccess.SQLite;

namespace BizPortal.Example
{
    /// <summary>
    /// Does the host's part: makes the database that sys.config names when it is missing, then
    /// calls the data access classes as a page would and prints what the database gives back.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // The same value serves as a file path here and as the connection string below, so it
            // must be a plain path to the database file.
            if (!File.Exists(Config.SQLITE_CONNECTION_STRING))
            {
                using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
                {
                    // The whole script goes through a single ExecuteNonQuery call, so it must
                    // consist of statements the SQLite driver can run as one batch.
                    query.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BizPortal.sql")));
                }
            }

            CategoryDao categoryDao = new CategoryDao();
            ProductDao productDao = new ProductDao();
            ArticleDao articleDao = new ArticleDao();
            ChannelDao channelDao = new ChannelDao();
            CommentDao commentDao = new CommentDao();

            // -1: the UrlName is in use, since an earlier run added the category
            int categoryId = categoryDao.InsertCategory(new Category { Name = "Tea", UrlName = "tea" });
            if (categoryId == -1)
            {
                // First throws when no category has that UrlName, so a -1 that comes from any
                // other cause ends the run here.
                categoryId = categoryDao.GetAllCategoryDic().Values.First(c => c.UrlName == "tea").CategoryId;
            }
            int articleCategoryId = categoryDao.InsertArticleCategory(new ArticleCategory { Name = "News", UrlName = "news" });
            if (articleCategoryId == -1)
            {
                articleCategoryId = categoryDao.GetAllArticleCategoryDic().Values.First(c => c.UrlName == "news").CategoryId;
            }

            int productId = productDao.InsertProduct(new Product { Name = "Green tea", CategoryId = categoryId, PublicTime = DateTime.Now, EnableComment = true });
            articleDao.InsertArticle(new Article { Title = "New harvest", CategoryId = articleCategoryId, Content = "The new harvest is in.", EnableComment = true });
            int channelId = channelDao.InsertChannel(new Channel { Name = "Help" });
            // Appending the channel id keeps UrlName distinct on each run, because each run
            // creates a new channel.
            new TopicDao().InsertTopic(new Topic { Title = "Ordering", UrlName = "ordering-" + channelId, ChannelId = channelId });

            int commentId = commentDao.InsertComment(new Comment { Content = "Lovely.", BelongType = CommentBelongTypes.Product, TargetId = productId, AuthorName = "Ann" });
            // Validation happens before the counts are read, since TotalComment counts only
            // validated comments.
            commentDao.ValidateComment(commentId, true);

            Console.WriteLine("Category Tea: ProductCount {0}", categoryDao.GetCategory(categoryId).ProductCount);
            Console.WriteLine("Article category News: ArticleCount {0}", categoryDao.GetArticleCategory(articleCategoryId).ArticleCount);
            Console.WriteLine("Product {0}: TotalComment {1}", productId, productDao.GetProduct(productId).TotalComment);
            foreach (Channel channel in channelDao.GetAllChannelList())
            {
                // GetAllChannelList has to set SimpleTopicList, because a null list would throw at
                // Select.
                Console.WriteLine("Channel {0} {1}: {2}", channel.ChannelId, channel.Name, string.Join(", ", channel.SimpleTopicList.Select(t => t.Title)));
            }

            SiteInfo siteInfo = new SiteInfoDao().GetSiteInfo();
            // Reflection prints every public property, so counts added to SiteInfo appear here
            // without any change to this loop.
            foreach (PropertyInfo property in typeof(SiteInfo).GetProperties())
            {
                Console.WriteLine("{0}: {1}", property.Name, property.GetValue(siteInfo));
            }
        }
    }
}
