namespace BizPortal.Entity
{
    /// <summary>
    /// Which columns a list query reads into an entity
    /// </summary>
    public enum DataReaderFields
    {
        /// <summary>
        /// The SampleFields column list of the entity's data access class
        /// </summary>
        SampleFields,

        /// <summary>
        /// The topic columns of a channel's topic list
        /// </summary>
        ChannelTopicList
    }

    /// <summary>
    /// The module a comment belongs to
    /// </summary>
    public enum CommentBelongTypes : byte
    {
        /// <summary>
        /// Message board
        /// </summary>
        Board = 0,

        /// <summary>
        /// Topic module
        /// </summary>
        Topic = 1,

        /// <summary>
        /// Article module
        /// </summary>
        Article = 2,

        /// <summary>
        /// Product Module
        /// </summary>
        Product = 3
    }

    /// <summary>
    /// Temporary uploaded file type, after the upload directories in Vars
    /// </summary>
    public enum TempFileTypes : byte
    {
        /// <summary>
        /// Product thumbnail
        /// </summary>
        ProductThumbImage = 1,

        /// <summary>
        /// Product image
        /// </summary>
        ProductLogoImage = 2,

        /// <summary>
        /// Product attachment
        /// </summary>
        ProductAttachFile = 3,

        /// <summary>
        /// Picture in the billboard
        /// </summary>
        ProductLanternSlideImage = 4
    }
}
