/*
 * Serializable record of one loaded news item or issue, with its headline, publication time,
 * content and feeds.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Public.BaseTypes
{
    /// <summary>
    /// Загруженная новость или выпуск.
    /// </summary>
    [Serializable]
    public class NewsProductInfo
    {
        /// <summary>
        /// Leaves every property at its default; FullContent and Feeds stay null because their
        /// setters are private.
        /// </summary>
        public NewsProductInfo()
        {
        }

        public NewsProductInfo(string id, string headline, DateTime publicationTime, byte[] fullContent, NewsFeed[] feeds)
        {
            Id = id;
            Headline = headline;
            PublicationTime = publicationTime;
            FullContent = fullContent;
            Feeds = feeds;
        }

        public string Id { get; set; }
        public string Headline { get; set; }
        public DateTime PublicationTime { get; set; }
        /// <summary>
        /// Declared as object, but the constructor only ever stores a byte array here.
        /// </summary>
        public object FullContent { get; private set; }
        public NewsFeed[] Feeds { get; private set; }

        /// <summary>
        /// Новость загружена повторно после неудачной обработки.
        /// </summary>
        public bool IsReloaded { get; set; }
    }
}
