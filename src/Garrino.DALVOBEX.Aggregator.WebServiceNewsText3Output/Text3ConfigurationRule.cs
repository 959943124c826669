/*
 * Holds one output rule: the folder that news of one feed is written to, whether to use a separate
 * subfolder, how long files are kept and when they were last purged. It is written and read
 * through ISerializable with the named keys below, and it can also be built from a "#;"-separated
 * string. Clone and CopyTo let an editor snapshot a rule and later restore it. NewsFeeds holds the
 * feeds a user can choose from and is not serialized.
 */
using System;
using System.Linq;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using System.Runtime.Serialization;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsText3Output
{
    [Serializable]
    public class Text3ConfigurationRule : ImmortalMarshalByRefObject, ISerializable, ICloneable
    {
        /// <summary>
        /// These are the names of the serialized values. The deserialization constructor requests
        /// each one, so renaming a key makes stored data that uses the old name unreadable.
        /// </summary>
        const string NEWS_FOLDER_KEY = "NewsFolder";
        const string SELECTED_FEED_KEY = "SelectedFeed";
        const string DELETE_OLD_FILES_KEY = "DeleteOldFiles";
        const string LAST_CLEAR_DATE_KEY = "LastClearOperationDate";
        const string PUT_IN_SEPARATE_FOLDER_KEY = "PutInSeparateFolder";
        const string STORAGE_PERIOD_KEY = "StoragePeriod";

        public Text3ConfigurationRule()
        {
            NewsFolder = @"C:\garrino\News\TEXT3";
            // Counted in days: CleanUpHelper deletes files older than now minus this many days.
            StoragePeriod = 5;
            // MinValue falls before any day, so the first purge check for a new rule passes.
            LastClearOperationDate = DateTime.MinValue;
            DeleteOldFiles = true;
        }

        public Text3ConfigurationRule(SerializationInfo info, StreamingContext context)
        {
            // Every key is required here. NewsFeeds is not read, because GetObjectData does not
            // write it.
            NewsFolder = info.GetString(NEWS_FOLDER_KEY);
            SelectedFeed = (NewsFeed)info.GetValue(SELECTED_FEED_KEY, typeof(NewsFeed));
            DeleteOldFiles = info.GetBoolean(DELETE_OLD_FILES_KEY);
            LastClearOperationDate = info.GetDateTime(LAST_CLEAR_DATE_KEY);
            PutInSeparateFolder = info.GetBoolean(PUT_IN_SEPARATE_FOLDER_KEY);
            StoragePeriod = info.GetInt32(STORAGE_PERIOD_KEY);
        }

        /// <summary>
        /// Parses a "#;"-separated string in which fields 0 to 4 are required and a sixth is
        /// optional: folder, period, date, feed name, delete flag and separate-folder flag. The
        /// date is parsed with the current culture. The feed names become NewsFeeds, by name only.
        /// </summary>
        public Text3ConfigurationRule(string source, string[] newsFeeds)
        {
            // Example: "out#;5#;<date>#;Feed#;True" splits into five parts, so PutInSeparateFolder
            // takes the default true. Fewer than five parts throw IndexOutOfRangeException, and a
            // bad number, date or flag throws FormatException.
            string[] parts = source.Split(new string[] { "#;" }, StringSplitOptions.None);
            NewsFolder = parts[0];
            StoragePeriod = int.Parse(parts[1]);
            LastClearOperationDate = DateTime.Parse(parts[2]);
            SelectedFeed = new NewsFeed();
            SelectedFeed.Name = parts[3];
            DeleteOldFiles = bool.Parse(parts[4]);
            
            bool bPutInSeparateFolder=true;
            // bool.TryParse sets its output to false on failure, so the default is assigned again:
            // an unreadable sixth field counts as true.
            if ((parts.Length > 5) && !bool.TryParse(parts[5], out bPutInSeparateFolder))
            {
                bPutInSeparateFolder = true;
            }
			PutInSeparateFolder = bPutInSeparateFolder;
            NewsFeeds = newsFeeds == null ? null : newsFeeds.Select(name => new NewsFeed { Name = name }).ToArray();
        }

        public string NewsFolder { get; set; }
        public NewsFeed SelectedFeed { get; set; }
        public int StoragePeriod { get; set; }

        public bool DeleteOldFiles { get; set; }

        public DateTime LastClearOperationDate { get; set; }

        public bool PutInSeparateFolder { get; set; }

        [RuntimeOnlyProperty]
        public NewsFeed[] NewsFeeds { get; set; }

        [RuntimeOnlyProperty]
        public string SelectedFeedName
        {
            // The grid's feed column reads this property; a rule without a feed has no name.
            get
            {
                return SelectedFeed == null ? null : SelectedFeed.Name;
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            // Shallow copy: the clone shares SelectedFeed and the NewsFeeds array with the
            // original.
            return MemberwiseClone();
        }

        #endregion

        #region ISerializable Members

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes six values; NewsFeeds and the computed SelectedFeedName are left out.
            info.AddValue(NEWS_FOLDER_KEY, NewsFolder);
            info.AddValue(SELECTED_FEED_KEY, SelectedFeed);
            info.AddValue(DELETE_OLD_FILES_KEY, DeleteOldFiles);
            info.AddValue(LAST_CLEAR_DATE_KEY, LastClearOperationDate);
            info.AddValue(PUT_IN_SEPARATE_FOLDER_KEY, PutInSeparateFolder);
            info.AddValue(STORAGE_PERIOD_KEY, StoragePeriod);
        }
        #endregion

        #region Internals
        internal void CopyTo(Text3ConfigurationRule target)
        {
            // A null target throws before any property is written.
            if (target == null)
                throw new ArgumentNullException();

            target.NewsFolder = NewsFolder;
            // Unlike GetObjectData, this copies NewsFeeds too, so a restored rule gets the
            // snapshot's feed list back.
            target.NewsFeeds = NewsFeeds;
            target.SelectedFeed = SelectedFeed;
            target.DeleteOldFiles = DeleteOldFiles;
            target.LastClearOperationDate = LastClearOperationDate;
            target.PutInSeparateFolder = PutInSeparateFolder;
            target.StoragePeriod = StoragePeriod;
        }
        #endregion
    }
}
