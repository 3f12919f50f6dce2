namespace BizPortal.Filter
{
    /// <summary>
    /// Topic search conditions; a null value matches all
    /// </summary>
    public class TopicFilter
    {
        public string Keywords { get; set; }

        public int? ChannelId { get; set; }

        public bool? EnableComment { get; set; }
    }
}
