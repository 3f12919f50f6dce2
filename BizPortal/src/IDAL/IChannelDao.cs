/*
 * Declares channel storage: insert, update, delete, get by id, and a list of all channels, which
 * the example prints with their SimpleTopicList.
 */
using System.Collections.Generic;

using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Channel data access
    /// </summary>
    public interface IChannelDao
    {
        int InsertChannel(Channel channel);

        int UpdateChannel(Channel channel);

        int DeleteChannel(int channelId);

        Channel GetChannel(int channelId);

        List<Channel> GetAllChannelList();
    }
}
