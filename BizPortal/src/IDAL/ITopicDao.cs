/*
 * Declares topic storage: insert, update, delete a single topic or an id list, lookups by id or by
 * UrlName, two per-channel lists, and paged or filtered lists.
 */
using System.Collections.Generic;

using BizPortal.Entity;
using BizPortal.Filter;

using SleepingTiger.Model;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Topic data access
    /// </summary>
    public interface ITopicDao
    {
        int InsertTopic(Topic topic);

        int UpdateTopic(Topic topic);

        int DeleteTopic(int topicId);

        int DeleteTopics(IEnumerable<int> topicIds);

        Topic GetTopic(int topicId);

        /// <summary>
        /// UrlName serves as a lookup key, which is why the example makes it distinct per channel
        /// by appending the channel id.
        /// </summary>
        Topic GetTopic(string urlName);

        List<Topic> GetSimpleTopicList(int channelId);

        List<Topic> GetTopicList(int channelId);

        List<Topic> GetTopicPageList(PagerInfo pagerInfo);

        List<Topic> SearchTopicPageList(TopicFilter topicFilter, PagerInfo pagerInfo);
    }
}
