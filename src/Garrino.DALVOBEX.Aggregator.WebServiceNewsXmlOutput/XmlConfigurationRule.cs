namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using Public.Attributes;
    using Public.BaseTypes;
    using Public.Interfaces;
    using Public.Exceptions;
    using Public.Helpers;
    using Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput.Properties;

    /// <summary>
    /// A single forwarding rule: the target folder, the feed and the retention settings. It can be
    /// serialised through ISerializable or through the "#;"-delimited string form.
    /// </summary>
    [Serializable]
    public class XmlConfigurationRule : ImmortalMarshalByRefObject, ISerializable, ICloneable
    {
        private const string NEWS_FOLDER_KEY = "NewsFolder";
        private const string SELECTED_FEED_KEY = "SelectedFeed";
        private const string DELETE_OLD_FILES_KEY = "DeleteOldFiles";
        private const string LAST_CLEAR_DATE_KEY = "LastClearOperationDate";
        private const string PUT_IN_SEPARATE_FOLDER_KEY = "PutInSeparateFolder";
        private const string STORAGE_PERIOD_KEY = "StoragePeriod";

        public XmlConfigurationRule()
        {
            // These defaults keep old files for 5 days. The MinValue date makes the first cleanup
            // run.
            this.NewsFolder = @"C:\garrino\News\XML";
            this.StoragePeriod = 5;
            this.LastClearOperationDate = DateTime.MinValue;
            this.DeleteOldFiles = true;
            this.PutInSeparateFolder = true;
        }

        /// <summary>
        /// The keys must match GetObjectData. NewsFeeds is runtime-only and is not restored.
        /// </summary>
        public XmlConfigurationRule(SerializationInfo info, StreamingContext context)
        {
            this.NewsFolder = info.GetString(XmlConfigurationRule.NEWS_FOLDER_KEY);
            this.SelectedFeed = (NewsFeed)info.GetValue(XmlConfigurationRule.SELECTED_FEED_KEY, typeof(NewsFeed));
            this.DeleteOldFiles = info.GetBoolean(XmlConfigurationRule.DELETE_OLD_FILES_KEY);
            this.LastClearOperationDate = info.GetDateTime(XmlConfigurationRule.LAST_CLEAR_DATE_KEY);
            this.PutInSeparateFolder = info.GetBoolean(XmlConfigurationRule.PUT_IN_SEPARATE_FOLDER_KEY);
            this.StoragePeriod = info.GetInt32(XmlConfigurationRule.STORAGE_PERIOD_KEY);
        }

        /// <summary>
        /// This parses the form written by ToString: folder, period, date, feed name, delete flag,
        /// and an optional separate-folder flag that defaults to true. Only the feed Name is
        /// restored, so its Id stays unset; the given feed names become NewsFeeds the same way.
        /// The date is parsed with the current culture.
        /// </summary>
        public XmlConfigurationRule(string source, string[] newsFeeds)
        {
            string[] param = source.Split(new string[] { "#;" }, StringSplitOptions.None);
            this.NewsFolder = param[0];
            this.StoragePeriod = int.Parse(param[1]);
            this.LastClearOperationDate = DateTime.Parse(param[2]);
            this.SelectedFeed = new NewsFeed();
            this.SelectedFeed.Name = param[3];
            this.DeleteOldFiles = Boolean.Parse(param[4]);
            var putInSeparateFolder = true;
            // Older strings with five fields, or an unparsable sixth field, fall back to putting
            // items in separate folders.
            if (param.Length > 5)
            {
                if (!Boolean.TryParse(param[5], out putInSeparateFolder))
                {
                    putInSeparateFolder = true;
                }
            }
            this.PutInSeparateFolder = putInSeparateFolder;
            this.NewsFeeds = newsFeeds == null ? null : newsFeeds.Select(name => new NewsFeed { Name = name }).ToArray();
        }

        public string NewsFolder { get; set; }

        public int StoragePeriod { get; set; }

        public bool DeleteOldFiles { get; set; }

        public DateTime LastClearOperationDate { get; set; }

        [RuntimeOnlyProperty]
        public NewsFeed[] NewsFeeds { get; set; }

        public NewsFeed SelectedFeed { get; set; }

        [RuntimeOnlyProperty]
        public string SelectedFeedName
        {
            // A rule with no feed selected has no feed name.
            get { return this.SelectedFeed == null ? null : this.SelectedFeed.Name; }
        }

        public bool PutInSeparateFolder { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // A null folder or feed is written as an empty field with its delimiter, so every later
            // field keeps its place for the parser above.
            sb.Append((this.NewsFolder ?? string.Empty) + "#;");
            sb.Append(this.StoragePeriod + "#;");
            // The date uses the current culture's format, so the string must be parsed under the
            // same culture.
            sb.Append(this.LastClearOperationDate + "#;");
            // The feed's name is written, as the parser above reads it.
            sb.Append((this.SelectedFeed == null ? string.Empty : this.SelectedFeed.Name) + "#;");
            sb.Append(this.DeleteOldFiles + "#;");
            sb.Append(this.PutInSeparateFolder + "#;");
            return sb.ToString();
        }

        public object Clone()
        {
            // This is a shallow copy, so SelectedFeed and the NewsFeeds array are shared with the
            // original.
            return this.MemberwiseClone();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(XmlConfigurationRule.NEWS_FOLDER_KEY, this.NewsFolder);
            info.AddValue(XmlConfigurationRule.SELECTED_FEED_KEY, this.SelectedFeed);
            info.AddValue(XmlConfigurationRule.DELETE_OLD_FILES_KEY, this.DeleteOldFiles);
            info.AddValue(XmlConfigurationRule.LAST_CLEAR_DATE_KEY, this.LastClearOperationDate);
            info.AddValue(XmlConfigurationRule.PUT_IN_SEPARATE_FOLDER_KEY, this.PutInSeparateFolder);
            info.AddValue(XmlConfigurationRule.STORAGE_PERIOD_KEY, this.StoragePeriod);
        }

        /// <summary>
        /// copy state from this to target
        /// </summary>
        /// <param name="target">object receiving the state</param>
        internal void CopyTo(XmlConfigurationRule target)
        {
            if (target == null) throw new ArgumentNullException();
            target.NewsFolder = this.NewsFolder;
            // The references are copied rather than the objects, so target shares the feed objects
            // with this rule.
            target.NewsFeeds = this.NewsFeeds;
            target.SelectedFeed = this.SelectedFeed;
            target.DeleteOldFiles = this.DeleteOldFiles;
            target.LastClearOperationDate = this.LastClearOperationDate;
            target.PutInSeparateFolder = this.PutInSeparateFolder;
            target.StoragePeriod = this.StoragePeriod;
        }
    }

}
