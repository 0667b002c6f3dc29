namespace EvbeDex.Converters.Common
{
    /// <summary>
    /// The permission types that people have when posting onto the list
    /// </summary>
    public enum PostPermissionType
    {
        /// <summary>
        /// Anyone has permission to post on the list
        /// </summary>
        Anyone = 0,

        /// <summary>
        /// Only subscribers can post onto the list
        /// </summary>
        Subscribers = 1,

        /// <summary>
        /// Only the list moderator can post onto the list
        /// </summary>
        Moderator = 2
    }

    /// <summary>
    /// Delivery modes for each digest message
    /// </summary>
    public enum DigestSendType
    {
        /// <summary>
        /// Send both plain text and HTML versions
        /// </summary>
        Both = 0,

        /// <summary>
        /// Send the HTML version only
        /// </summary>
        HTML = 1,

        /// <summary>
        /// Send the plain text version only
        /// </summary>
        PlainText = 2
    }

    /// <summary>
    /// The different methods for initiating a digest trigger
    /// </summary>
    public enum DigestSendTriggerType
    {
        /// <summary>
        /// Send the digest on a daily basis
        /// </summary>
        Daily = 0,

        /// <summary>
        /// Send the digest on a weekly basis
        /// </summary>
        Weekly = 1,

        /// <summary>
        /// Send the digest on a biweekly basis (every 14 days)
        /// </summary>
        Biweekly = 2,

        /// <summary>
        /// Send the digest on a monthly basis
        /// </summary>
        Monthly = 3,

        /// <summary>
        /// Send the digest when the size of the cache reaches a certain size (in bytes)
        /// </summary>
        SizeExceeds = 4,

        /// <summary>
        /// Send the digest when the user defined trigger is reached
        /// </summary>
        UserDefined = 5,

        /// <summary>
        /// Send the digests manually only
        /// </summary>
        Manual = 6,
    }

    /// <summary>
    /// List file types
    /// </summary>
    public enum ListFileType
    {
        /// <summary>
        /// The header text that shows at the beginning of each message
        /// </summary>
        Header = 0,
        
        /// <summary>
        /// The footer text that shows at the end of each message
        /// </summary>
        Footer = 1,

        /// <summary>
        /// The separator text that shows between each message
        /// </summary>
        Separator = 2,

        /// <summary>
        /// The header text that shows at the beginning of each digest
        /// </summary>
        DigestHeader = 3,

        /// <summary>
        /// The footer text that shows at the end of each digest
        /// </summary>
        DigestFooter = 4,

        /// <summary>
        /// The separator text that shows between each message in a digest
        /// </summary>
        DigestSeparator = 5,

        /// <summary>
        /// The subscribe response card text
        /// </summary>
        SubscribeResponse = 6,

        /// <summary>
        /// The help response card text
        /// </summary>
        HelpResponse = 7
    }
}
