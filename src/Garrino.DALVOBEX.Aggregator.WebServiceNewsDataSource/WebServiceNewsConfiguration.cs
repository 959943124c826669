/*
 * Holds the settings for a news data source reached over a web service: the service address, a
 * user name, a password marked for encryption, the selection ids each child plugin registered, and
 * the ids of news that failed. Both collections are created on first read, so callers never get
 * null. Reading the failed list also prunes it, using a timestamp encoded at the start of each id.
 */
using System;
using System.Collections.Generic;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsDataSource
{
    public class WebServiceNewsConfiguration : Configuration
    {
        List<string> failedNewsIds = null;
        /// <summary>
        /// Maps a child plugin's Guid to the selection ids it registered; the data source fills and
        /// clears these lists.
        /// </summary>
        Dictionary<Guid, List<string>> selectionsIds = null;

        public override Guid ConfigurationKey
        {
            // Shares the data source's key, which ties this configuration to that plugin.
            get { return WebServiceNewsDataSource.DataSourceKey; }
        }

        public string BRIRARAWebServiceUrl { get; set; }

        public string UserName { get; set; }

        [EncryptableProperty]
        public string Password { get; set; }

        public Dictionary<Guid, List<string>> PluginSelectionsIds
        {
            get
            {
                if (selectionsIds == null)
                {
                    selectionsIds = new Dictionary<Guid, List<string>>();
                }

                return selectionsIds;
            }
            set { selectionsIds = value; }
        }

        public override List<string> FailedNewsIds
        {
            get
            {
                if (failedNewsIds == null)
                {
                    failedNewsIds = new List<string>();
                }
                // Pruning runs on every read, so the returned list keeps only ids stamped under 24
                // hours ago, plus any whose stamp cannot be parsed.
                ClearOldFailedNewsIds();
                return failedNewsIds;
            }
            set
            {
                failedNewsIds = value;
            }
        }

        public WebServiceNewsConfiguration()
        {
            UserName = String.Empty;
            Password = String.Empty;
            BRIRARAWebServiceUrl = @"http://news-service.example/NewsService.svc/";
        }

        void ClearOldFailedNewsIds()
        {
            // Loops over a copy because removing from the list being enumerated would throw.
            var ids = new List<string>(failedNewsIds);
            foreach (var id in ids)
            {
                try
                {
                    // An id stamped 26 hours before now is removed; one stamped 23 hours before
                    // now stays.
                    if ((DateTime.Now - DateTimeFromNewsId(id)).TotalHours >= 24)
                    {
                        failedNewsIds.Remove(id);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Reads the first twelve characters as year (4), month, day, hour and minute (2 each),
        /// with seconds set to zero. Shorter ids, non-digit text or out-of-range parts throw, and
        /// the caller then keeps those ids.
        /// </summary>
        DateTime DateTimeFromNewsId(string newsId)
        {
            if (string.IsNullOrEmpty(newsId))
            {
                throw new ArgumentNullException("newsId");
            }
            var year = Convert.ToInt32(newsId.Substring(0, 4));
            var month = Convert.ToInt32(newsId.Substring(4, 2));
            var day = Convert.ToInt32(newsId.Substring(6, 2));
            var hour = Convert.ToInt32(newsId.Substring(8, 2));
            var minute = Convert.ToInt32(newsId.Substring(10, 2));
            return new DateTime(year, month, day, hour, minute, 0);
        }
    }
}
