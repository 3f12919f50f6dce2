/*
 * Exercises ChannelDao and TopicDao, and how a channel listing brings in its topics. Tests insert
 * channels and topics, then check four things: lists come back in SortOrder, an edit round-trips
 * and stamps UpdateTime, deletes and updates of missing rows give 0 or null, and paged topic
 * searches narrow by each filter field.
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
    public class ChannelTopicDaoTests : DatabaseTest
    {
        private readonly ChannelDao channelDao = new ChannelDao();
        private readonly TopicDao topicDao = new TopicDao();

        private int insertTopic(string title, int channelId, int sortOrder, bool enableComment = true, string content = null)
        {
            // UrlName is the title in lower case, so tests can fetch a topic by url name, such as
            // "ordering".
            return topicDao.InsertTopic(new Topic { Title = title, UrlName = title.ToLower(), ChannelId = channelId, SortOrder = sortOrder, EnableComment = enableComment, Content = content });
        }

        [Fact]
        public void ChannelsAreKeptAndListedInSortOrderWithTheirTopics()
        {
            int news = channelDao.InsertChannel(new Channel { Name = "News", SortOrder = 2 });
            int help = channelDao.InsertChannel(new Channel { Name = "Help", SortOrder = 1 });
            int empty = channelDao.InsertChannel(new Channel { Name = "Empty", SortOrder = 3 });
            insertTopic("Returns", help, 2);
            insertTopic("Ordering", help, 1);
            insertTopic("Launch", news, 1);

            List<Channel> channels = channelDao.GetAllChannelList();

            // Channels come back in ascending SortOrder: Help 1, News 2, Empty 3.
            Assert.Equal(new[] { "Help", "News", "Empty" }, channels.Select(c => c.Name));
            // FirstTopic has the lowest SortOrder: Ordering (1), although Returns was inserted
            // first.
            Assert.Equal("Ordering", channels[0].FirstTopic.Title);
            Assert.Equal(new[] { "Ordering", "Returns" }, channels[0].SimpleTopicList.Select(t => t.Title));
            Assert.Equal(new[] { "Launch" }, channels[1].SimpleTopicList.Select(t => t.Title));
            // A channel with no topics has a null FirstTopic but an empty list, not a null one.
            Assert.Null(channels[2].FirstTopic);
            Assert.Empty(channels[2].SimpleTopicList);

            Assert.Equal(news, channelDao.UpdateChannel(new Channel { ChannelId = news, Name = "Press", Keywords = "press", SortOrder = 4 }));
            Channel press = channelDao.GetChannel(news);
            Assert.Equal("Press", press.Name);
            Assert.Equal("press", press.Keywords);
            Assert.Equal(4, press.SortOrder);

            Assert.Equal(1, channelDao.DeleteChannel(empty));
            Assert.Null(channelDao.GetChannel(empty));
            // Updating a deleted channel affects nothing and gives 0 instead of the id.
            Assert.Equal(0, channelDao.UpdateChannel(new Channel { ChannelId = empty, Name = "Gone" }));
        }

        [Fact]
        public void TopicsAreKeptAndListedByChannel()
        {
            // Channels 7 and 8 were never inserted; topics are stored and listed by channel id
            // anyway.
            int ordering = topicDao.InsertTopic(new Topic { Title = "Ordering", UrlName = "ordering", Content = "How to order", ChannelId = 7, SortOrder = 2, AppendCode = "<hr/>" });
            int returns = insertTopic("Returns", 7, 1);
            int launch = insertTopic("Launch", 8, 1);

            Topic topic = topicDao.GetTopic(ordering);
            Assert.Equal("<hr/>", topic.AppendCode);
            // A topic that has never been updated reads UpdateTime as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, topic.UpdateTime);
            topic.Title = "Orders";
            topic.Content = "How to order now";
            Assert.Equal(ordering, topicDao.UpdateTopic(topic));

            Topic updated = topicDao.GetTopic("ordering");
            Assert.Equal("Orders", updated.Title);
            Assert.Equal("How to order now", updated.Content);
            // UpdateTopic stamps UpdateTime with the current time.
            Assert.True(updated.UpdateTime > DateTime.Now.AddMinutes(-1));
            // Both lists are in SortOrder: Returns (1) before Orders (2).
            Assert.Equal(new[] { "Returns", "Orders" }, topicDao.GetTopicList(7).Select(t => t.Title));
            Assert.Equal(new[] { "Returns", "Orders" }, topicDao.GetSimpleTopicList(7).Select(t => t.Title));

            Assert.Equal(1, topicDao.DeleteTopic(launch));
            Assert.Equal(2, topicDao.DeleteTopics(new[] { ordering, returns }));
            Assert.Null(topicDao.GetTopic(ordering));
            Assert.Empty(topicDao.GetTopicList(8));
        }

        [Fact]
        public void TopicPagesCountAllAndSearchesNarrowByEachField()
        {
            insertTopic("Tea", 1, 1, true, "about tea");
            insertTopic("Cups", 1, 2, false);
            insertTopic("Pots", 2, 1, true);

            PagerInfo pagerInfo = new PagerInfo { PageIndex = 2, PageSize = 2 };
            // Newest first the order is Pots, Cups, Tea, so page 2 of size 2 holds only Tea, and
            // RecordCount is 3.
            Assert.Equal(new[] { "Tea" }, topicDao.GetTopicPageList(pagerInfo).Select(t => t.Title));
            Assert.Equal(3, pagerInfo.RecordCount);

            Func<TopicFilter, IEnumerable<string>> search = filter => topicDao.SearchTopicPageList(filter, new PagerInfo { PageIndex = 1, PageSize = 10 }).Select(t => t.Title);
            Assert.Equal(new[] { "Pots", "Cups", "Tea" }, search(new TopicFilter()));
            // "about" appears only in Tea's content.
            Assert.Equal(new[] { "Tea" }, search(new TopicFilter { Keywords = "about" }));
            Assert.Equal(new[] { "Cups", "Tea" }, search(new TopicFilter { ChannelId = 1 }));
            // Only Cups was inserted with comments disabled.
            Assert.Equal(new[] { "Cups" }, search(new TopicFilter { EnableComment = false }));
        }
    }
}
