using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public
{
    /// <summary>
    /// EventArgs using with NewsLoadedEventHandler
    /// </summary>
    [Serializable]
    public class NewsLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor; handlers cannot swap the news out.
        /// </summary>
        public NewsProductInfo LoadedNews { get; private set; }

        /// <summary>
        /// Tells which data source sent the news.
        /// </summary>
        public Guid DataSourceKey { get; private set; }

        /// <summary>
        /// Creates params for pass in event handler
        /// </summary>
        /// <param name="newsInfo">Loaded news <see cref="NewsProductInfo"/>. Can be sent to DataBase plugin</param>
        /// <param name="dataSourceKey">Source of loaded news</param>
        public NewsLoadedEventArgs(NewsProductInfo newsInfo, Guid dataSourceKey)
        {
            LoadedNews = newsInfo;
            DataSourceKey = dataSourceKey;
        }
    }
}
